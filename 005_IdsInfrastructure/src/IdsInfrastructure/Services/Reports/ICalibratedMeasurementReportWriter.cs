using WellaRia.Other.Reports;

namespace IdsInfrastructure.Services.Reports;

/// <summary>
/// Writes the PDF report of a calibrated measurement, with its histogram images, to a file.
/// </summary>
public interface ICalibratedMeasurementReportWriter
{
    Task WriteAsync(CalibratedMeasurementReport report, byte[] sizeHistogramPng, byte[] chargeHistogramPng, string targetPath);
}
