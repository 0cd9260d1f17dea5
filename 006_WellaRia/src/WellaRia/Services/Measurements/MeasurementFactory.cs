/*
 * Builds a new Measurement entity from a MeasurementConfig, attaches the recordings named by its
 * handles, and adds a creation domain event. The caller supplies the unit of work used to resolve
 * those handles.
 */
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.Measurements
{
    // Careful, do not mix up with CalibratedMeasurementFactory
    public class MeasurementFactory : IMeasurementFactory
    {
        private readonly IProjectItemHandleService _projectItemHandleService;

        public MeasurementFactory(IProjectItemHandleService projectItemHandleService)
        {
            _projectItemHandleService = projectItemHandleService;
        }

        public Measurement CreateMeasurement(IUnitOfWork uow, MeasurementConfig measurementConfig)
        {
            // Select is lazy, so the handles are resolved through uow only when the foreach below
            // runs, after the measurement exists; a handle that does not resolve to a Recording
            // makes the cast throw there.
            var recordings = measurementConfig.SelectedRecordings.Select(h => (Recording)_projectItemHandleService.ResolveHandle(h, uow));

            var measurement = new Measurement(
                measurementConfig.Type,
                measurementConfig.CalibrationType,
                measurementConfig.MeasurementName,
                measurementConfig.ElectrolyteType,
                measurementConfig.ElectrolyteName,
                measurementConfig.RawConcentration_pPerMl,
                measurementConfig.DilutionFactor,
                measurementConfig.NanoporeId,
                measurementConfig.DeviceType,
                measurementConfig.SampleFrequency_Hz,
                measurementConfig.Stretch_mm,
                measurementConfig.NanoporeZeta_mV,
                measurementConfig.CalibrationParticleZeta_mV
            );

            foreach (var recording in recordings)
                measurement.AddRecording(recording);

            // The event is added only after every recording has been attached.
            measurement.AddDomainEvent(new ProjectItemCreatedEvent(measurement));

            return measurement;
        }
    }
}
