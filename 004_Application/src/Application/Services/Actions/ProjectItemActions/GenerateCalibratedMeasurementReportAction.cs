/*
 * Generates a PDF report for a calibrated measurement. Once the user picks a target path, it
 * builds the report data and renders a particle size histogram. For the SizeAndZeta calibration
 * type it also renders a particle charge histogram, then writes everything through the report
 * writer and opens the written file. The base ProjectItemAction resolves the selected item and
 * calls ActOnProjectItemAsync inside Task.Run, so the building and rendering here run on a thread
 * pool thread. A loading dialog covers the work between the path prompt and the write, and any
 * failure there is logged and shown in an error dialog instead of being rethrown.
 */
using Application.Services.Actions.UserInputPrompts;
using GUI.Services;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Reports;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

public class GenerateCalibratedMeasurementReportAction : ProjectItemAction
{
    private readonly ICalibratedMeasurementReportDataService _reportDataService;
    private readonly IReportHistogramImageService _histogramImageService;
    private readonly ICalibratedMeasurementReportWriter _reportWriter;
    private readonly IUserSelectReportPdfPathPrompt _reportPathPrompt;
    private readonly IFileLauncherService _fileLauncherService;
    private readonly IExecutableVersioningInformationService _versioningInformationService;
    private readonly ILoadingPromptDialogWindowService _loadingPromptDialogWindowService;
    private readonly IErrorDialogWindowService _errorDialogWindowService;
    private readonly ILogger<GenerateCalibratedMeasurementReportAction> _logger;

    /// <summary>
    /// Pixel size passed to both histogram renders, so the two images share the same 1000 by 750
    /// dimensions.
    /// </summary>
    private const int HistogramWidthPx = 1000;
    private const int HistogramHeightPx = 750;

    public GenerateCalibratedMeasurementReportAction(
        IProjectContext projectContext,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectItemHandleService projectItemHandleService,
        ICalibratedMeasurementReportDataService reportDataService,
        IReportHistogramImageService histogramImageService,
        ICalibratedMeasurementReportWriter reportWriter,
        IUserSelectReportPdfPathPrompt reportPathPrompt,
        IFileLauncherService fileLauncherService,
        IExecutableVersioningInformationService versioningInformationService,
        ILoadingPromptDialogWindowService loadingPromptDialogWindowService,
        IErrorDialogWindowService errorDialogWindowService,
        ILogger<GenerateCalibratedMeasurementReportAction> logger) : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
    {
        _reportDataService = reportDataService;
        _histogramImageService = histogramImageService;
        _reportWriter = reportWriter;
        _reportPathPrompt = reportPathPrompt;
        _fileLauncherService = fileLauncherService;
        _versioningInformationService = versioningInformationService;
        _loadingPromptDialogWindowService = loadingPromptDialogWindowService;
        _errorDialogWindowService = errorDialogWindowService;
        _logger = logger;
    }

    /// <summary>
    /// Limits the action to CalibratedMeasurement items; the base class checks this before calling
    /// ActOnProjectItemAsync, which is what makes the cast there hold.
    /// </summary>
    protected override bool CanExecute(IProjectItem projectItem) => projectItem is CalibratedMeasurement;

    protected override async Task ActOnProjectItemAsync(IUnitOfWork uow, IProjectItem projectItem, ProjectItemHandle projectItemHandle)
    {
        var calibratedMeasurement = (CalibratedMeasurement)projectItem;

        // The suggested file name is the measurement name followed by " Report"; a null result
        // means the user cancelled, and the action ends before any dialog is shown.
        var targetPath = await _reportPathPrompt.PromptUserAsync($"{calibratedMeasurement.Name} Report");
        if (targetPath == null)
        {
            return;
        }

        // Set only after the writer finishes, so the file is opened only when the whole write
        // succeeded.
        var reportWritten = false;
        try
        {
            await _loadingPromptDialogWindowService.ShowLoadingPromptDialog("Generating report...");

            // Build the report data off the dispatcher thread – pure CPU work on EF entities.
            var data = _reportDataService.Build(calibratedMeasurement, AnalysisSoftwareOf(_versioningInformationService.Version));

            // Render both histograms off the dispatcher thread. Particle Charge is only
            // rendered for the charge calibration type.
            var particleSizePng = _histogramImageService.RenderParticleSizeHistogram(calibratedMeasurement, HistogramWidthPx, HistogramHeightPx);
            // Other calibration types pass null to the writer in place of the charge image.
            var particleChargePng = calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta
                ? _histogramImageService.RenderParticleChargeHistogram(calibratedMeasurement, HistogramWidthPx, HistogramHeightPx)
                : null;

            await _reportWriter.WriteAsync(data, particleSizePng, particleChargePng, targetPath);
            reportWritten = true;
        }
        catch (Exception e)
        {
            // Closed here so the loading dialog is gone before the error dialog opens; the finally
            // block closes it again on every path.
            _loadingPromptDialogWindowService.CloseLoadingPromptDialog();
            _logger.LogError(e, "Error occurred while generating the calibrated measurement report.");
            await _errorDialogWindowService.OpenDialogWindowAsync("Error generating report", e);
        }
        finally
        {
            _loadingPromptDialogWindowService.CloseLoadingPromptDialog();
        }

        // Open the generated PDF after the loading dialog has closed.
        if (reportWritten)
        {
            // This call sits outside the try, so a failure to open the file is not shown in the
            // error dialog here; it propagates to the base class, which logs it.
            await _fileLauncherService.OpenFileAsync(targetPath);
        }
    }

    /// <summary>
    /// Builds the "IDS2 &lt;version&gt;" string that appears in the report, prefixing the
    /// version with "v" when it does not already start with one.
    /// </summary>
    public static string AnalysisSoftwareOf(string version)
    {
        // Only a leading v or V counts; for example "2.3.1" becomes "IDS2 v2.3.1" while "V2.3"
        // stays as "IDS2 V2.3".
        var normalisedVersion = version.StartsWith("v") || version.StartsWith("V") ? version : "v" + version;
        return $"IDS2 {normalisedVersion}";
    }
}
