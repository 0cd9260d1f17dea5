using WellaRia.Entities.Measurements;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.Measurements;

// Careful, do not mix up with ICalibratedMeasurementFactory
public interface IMeasurementFactory
{
    /// <summary>
    /// Uses the unit of work the caller passes in instead of opening its own.
    /// </summary>
    Measurement CreateMeasurement(IUnitOfWork uow, MeasurementConfig measurementConfig);
}
