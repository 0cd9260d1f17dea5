/*
 * Exercises the export paths end to end on a TestProject. A blockade summary widget assembled
 * through dependency injection shows its rows and writes them to CSV. The summary statistics
 * service writes one title/value row per statistic. Calibration and sample recordings get
 * different summary items. A calibrated measurement report is built and written as a PDF. The CSV
 * tests skip '#' comment lines, split on commas, strip quotes and find columns by header name.
 */
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Reports;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PdfSharpCore.Pdf.IO;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Services.Measurements.Calibration.Validation;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using WellaRia.Services.Widget;
using WellaRia.Services.Widgets;

namespace Infrastructure.Tests;

/// <summary>Blockade-summary and summary-statistics CSV files and the PDF report.</summary>
public class ExportTests : IDisposable
{
    private readonly TestProject _project = new();

    public void Dispose() => _project.Dispose();

    [Fact]
    public async Task BlockadeSummaryWidgetOfARecordingShowsAndExportsItsBlockades()
    {
        var recording = _project.CreateWithRecording();
        // Each service the widget context factory needs is registered as a singleton, and the
        // factory is then resolved from the provider. The graph config service factory comes from
        // the test project.
        var widgets = new ServiceCollection().AddLogging()
            .AddSingleton<IProjectContext>(_project.Context)
            .AddSingleton<IProjectItemHandleService, ProjectItemHandleService>()
            .AddSingleton<IProjectItemNameService, ProjectItemNameService>()
            .AddSingleton<IProjectItemSummaryFactory, ProjectItemSummaryFactory>()
            .AddSingleton<IGraphConfigurationService, GraphConfigurationService>()
            .AddSingleton<IProjectItemGraphConfigServiceFactory>(_project.GraphConfigServices)
            .AddSingleton<IBlockadeSummaryCsvWriterFactory, BlockadeSummaryCsvWriterFactory>()
            .AddSingleton<IBlockadeSummaryDataHelper, BlockadeSummaryDataHelper>()
            .AddSingleton<IWidgetDataServiceFactory, WidgetDataServiceFactory>()
            .AddSingleton<WidgetContextFactory>()
            .BuildServiceProvider().GetRequiredService<WidgetContextFactory>();
        var summary = widgets.CreateBlockadeSummaryWidgetContext();

        // Adding the recording's handle fills the widget's context, and its first page then holds
        // all four blockades.
        summary.AddProjectItemToContext(new ProjectItemHandleService(_project.Context).CreateHandle(recording));

        // The default ordering (start time, ascending) holds for recordings and calibrated measurements alike.
        Assert.Equal([1.0, 2.0, 3.0, 4.0], summary.GetCurrentPage().Select(b => b.BlockadeMagnitude_nA));
        var path = Path.Combine(_project.Folder, "summary.csv");
        await summary.ExportToCsvAsync(path);

        var lines = File.ReadAllLines(path);
        // The file opens with '#' comment lines, the first of which names the project item.
        Assert.Equal("# Project Item Name: R1", lines[0]);
        // The header is the first line after the comments. Columns are looked up by name, so their
        // order in the file does not matter.
        var header = lines.SkipWhile(l => l.StartsWith('#')).First().Split(',');
        var rows = lines.SkipWhile(l => l.StartsWith('#')).Skip(1)
            .Select(l => l.Split(',').Select(f => f.Trim('"')).ToArray()).ToList();
        Assert.Equal(["1", "2", "3", "4"], rows.Select(r => r[Array.IndexOf(header, "Blockade Magnitude (nA)")]));
        // The FWHM durations are half the magnitudes and are written without trailing zeros, so
        // 1.0 appears as "1".
        Assert.Equal(["0.5", "1", "1.5", "2"], rows.Select(r => r[Array.IndexOf(header, "Blockade FWHM Duration (ms)")]));
    }

    [Fact]
    public async Task SummaryStatisticsCsvListsEachStatisticAsARowPerRecording()
    {
        _project.CreateWithRecording();
        var path = Path.Combine(_project.Folder, "recordings.csv");

        // The service is built directly with a null logger and writes the statistics for every
        // recording in the project to the path.
        await new SummaryStatsDataService(new SummaryStatsCsvWriterFactory(), NullLogger<SummaryStatsDataService>.Instance,
            new ProjectItemSummaryFactory(), _project.Context).ExportRecordingsSummaryStatsToCsvAsync(path);

        var rows = File.ReadAllLines(path).Select(l => l.Split(',').Select(f => f.Trim('"')).ToArray()).ToList();
        // Each matched row has exactly two fields, a statistic title then the value for R1, the
        // test project's only recording, which has four blockades.
        Assert.Contains(rows, r => r is ["Name", "R1"]);
        Assert.Contains(rows, r => r is ["Blockade Count", "4"]);
    }

    [Fact]
    public void SummaryStatsOfACalibrationRecordingShowItsRawConcentrationAndParticleDiameter_ASamplesDoNot()
    {
        var sample = _project.CreateWithRecording();
        var calibration = _project.AddRecording("C1", RecordingType.Calibration, 101);
        // Builds a new stats service for each call, visits the recording, and flattens the item
        // titles of all its summary groups.
        List<string> Titles(WellaRia.Entities.Recordings.Recording recording)
        {
            var summaryStats = new ProjectItemSummaryStatsDataService(NullLogger<ProjectItemSummaryStatsDataService>.Instance, new ProjectItemSummaryFactory(), _project.Context);
            summaryStats.Visit(recording);
            return summaryStats.GetSummaryGroups().SelectMany(g => g.Items).Select(i => i.Title).ToList();
        }

        Assert.Contains("Raw Concentration", Titles(calibration));
        Assert.Contains("Mean Calibration Particle Diameter", Titles(calibration));
        // A sample recording's summary leaves out the raw concentration.
        Assert.DoesNotContain("Raw Concentration", Titles(sample));
    }

    [Fact]
    public async Task ReportOfACalibratedMeasurementIsWrittenAsAPdf()
    {
        var calibratedMeasurement = _project.AddCalibratedMeasurement(_project.CreateWithRecording());
        // The report data service with the data-quality checks as the program registers them.
        var services = new ServiceCollection()
            .AddSingleton<IProjectContext>(_project.Context)
            .AddSingleton<IProjectItemHandleService, ProjectItemHandleService>()
            .AddSingleton<IQueryExpressionService, QueryExpressionService>()
            .AddSingleton<ISAndZRecordingService, SAndZRecordingService>()
            .AddSingleton<SharedHardConditionsService>().AddSingleton<SharedSoftConditionsService>()
            .AddSingleton<SizeAndZetaHardConditionsService>().AddSingleton<SizeAndZetaSoftConditionsService>()
            .AddSingleton<SizeAndConcentrationHardConditionsService>().AddSingleton<SizeAndConcentrationSoftConditionsService>()
            .AddSingleton<IDataQualityService, DataQualityService>()
            .AddSingleton<CalibratedMeasurementReportDataService>()
            .BuildServiceProvider();
        // Resolving the report service checks that every condition service it depends on is
        // registered. Build then collects the report data for the measurement under the given
        // string.
        var report = services.GetRequiredService<CalibratedMeasurementReportDataService>()
            .Build(calibratedMeasurement, "IDS2 test");
        Assert.Equal("CM", report.HeaderTitle);

        var path = Path.Combine(_project.Folder, "report.pdf");
        // The same small image is passed for both image arguments, so the writer can lay out pages
        // without rendered histograms.
        await new CalibratedMeasurementReportWriter().WriteAsync(report, _png, _png, path);

        // Import mode only reads the file. A page count of at least one shows that a readable PDF
        // was written.
        using var pdf = PdfReader.Open(path, PdfDocumentOpenMode.Import);
        Assert.True(pdf.PageCount >= 1);
    }

    // A 1x1 PNG standing in for the histogram images the GUI renders.
    private static readonly byte[] _png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
}
