/*
 * Builds one summary per project item by running the shared summary operation on each item read
 * through a unit of work, then writes the rows to a CSV file from the writer factory. The
 * recordings export covers all recordings. The calibrated export puts calibrated measurements and
 * then measurement subsets into one list. Both exports read the items before any row is written,
 * so a failure while reading writes nothing.
 */
using System.Collections.Generic;  
using System.Threading.Tasks;  
using Microsoft.Extensions.Logging;  
using WellaRia.Other.Widgets;  
using WellaRia.Services.ProjectItem;  
using WellaRia.Services.Widgets;  
  
namespace WellaRia.Services.Projects;  
  
public class SummaryStatsDataService  
{  
    private readonly ISummaryStatsCsvWriterFactory _summaryStatsCsvWriterFactory;  
    private readonly ILogger<SummaryStatsDataService> _logger;  
    /// <summary>
    /// Created once from the project context in the constructor and reused for every item in both
    /// exports.
    /// </summary>
    private CreateSummaryOperation _createSummaryOperation;
    private readonly IProjectContext _projectContext;
  
    public SummaryStatsDataService(ISummaryStatsCsvWriterFactory summaryStatsCsvWriterFactory,  
                                   ILogger<SummaryStatsDataService> logger,
                                   IProjectItemSummaryFactory projectItemSummaryFactory,
                                   IProjectContext projectContext)  
    {  
        _summaryStatsCsvWriterFactory = summaryStatsCsvWriterFactory;  
        _logger = logger;
        _createSummaryOperation = projectItemSummaryFactory.CreateSummaryOperation(projectContext);
        _projectContext = projectContext;
    }  

    public async Task ExportRecordingsSummaryStatsToCsvAsync(string targetPath) {
        List<RecordingSummary> summaryItems = new List<RecordingSummary>();
        using (var uow = _projectContext.CreateUnitOfWork()) {
            foreach (var recording in uow.RecordingRepository.GetAllRecordings()) {
                // The cast throws InvalidCastException if the operation returns another summary
                // type. The ! only silences nullable warnings and does no runtime check.
                var recordingSummary = (RecordingSummary)recording.Accept(_createSummaryOperation)!;
                summaryItems.Add(recordingSummary!);
            }
        }
        // The unit of work is already disposed here, so writing the file does not hold it open.
        using (var csvWriter = await _summaryStatsCsvWriterFactory.Create(targetPath)) {
            await csvWriter.WriteSummaryStatsAsync(summaryItems);
        }
    }  

    public async Task ExportCalibratedMeasurementsSummaryStatsToCsvAsync(string targetPath)
    {
        List<CalibratedMeasurementSummary> summaryItems = new List<CalibratedMeasurementSummary>();
        using (var uow = _projectContext.CreateUnitOfWork()) {
            foreach (var calibratedMeasurement in uow.CalibratedMeasurementRepository.GetAll()) {
                var calibratedMeasurementSummary = (CalibratedMeasurementSummary)calibratedMeasurement.Accept(_createSummaryOperation)!;
                summaryItems.Add(calibratedMeasurementSummary!);
            }

            // Subset rows come after the calibrated measurement rows, and subsets must also yield
            // CalibratedMeasurementSummary or the cast throws.
            foreach (var measurementSubset in uow.MeasurementSubsetRepository.GetAll()) {
                var measurementSubsetSummary = (CalibratedMeasurementSummary)measurementSubset.Accept(_createSummaryOperation)!;
                summaryItems.Add(measurementSubsetSummary!);
            }
            // Unlike the recordings export, the writer is opened inside the unit of work, so it
            // stays open until the file is written.
            using (var csvWriter = await _summaryStatsCsvWriterFactory.Create(targetPath)) {
                await csvWriter.WriteSummaryStatsAsync(summaryItems);
            }
        }
    }
}
