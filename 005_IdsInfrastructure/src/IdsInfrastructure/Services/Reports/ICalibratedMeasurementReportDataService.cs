using WellaRia.Entities.Measurements;
using WellaRia.Other.Reports;

namespace IdsInfrastructure.Services.Reports;

/// <summary>
/// Gathers the content of the PDF report of a calibrated measurement.
/// </summary>
public interface ICalibratedMeasurementReportDataService
{
    CalibratedMeasurementReport Build(CalibratedMeasurement calibratedMeasurement, string analysisSoftware);
}
