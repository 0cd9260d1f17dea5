using WellaRia.Entities.Measurements;

namespace IdsInfrastructure.Services.Reports;

/// <summary>
/// Renders the histogram images placed in the PDF report of a calibrated measurement.
/// </summary>
public interface IReportHistogramImageService
{
    byte[] RenderParticleSizeHistogram(CalibratedMeasurement calibratedMeasurement, int widthPx, int heightPx);
    byte[] RenderParticleChargeHistogram(CalibratedMeasurement calibratedMeasurement, int widthPx, int heightPx);
}
