/*
 * Maps a calibration type to its calibration service: SizeAndZeta needs both zeta values,
 * SizeAndConcentration ignores them, and any other type throws ArgumentException.
 */
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Measurements.Calibration
{
    public class CalibrationServiceFactory : ICalibrationServiceFactory
    {
        private readonly IProjectContext _projectContext;

        public CalibrationServiceFactory(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public ICalibrationService Create(
            CalibrationType calibrationType,
            double? nanoporeZeta_mv,
            double? calibrationParticleZetaMean_mv)
        {
            switch (calibrationType)
            {
                case CalibrationType.SizeAndZeta:
                    // A null in either value throws before the service is built, so the Value
                    // reads below cannot fail.
                    if (!nanoporeZeta_mv.HasValue ||!calibrationParticleZetaMean_mv.HasValue)
                        throw new ArgumentException("Nanopore Zeta and Calibration Particle Zeta must be provided for SizeAndZetaCalibrationService.");

                    return new SizeAndZetaCalibrationService(_projectContext, new FullWidthNthMaximumService(), nanoporeZeta_mv.Value, calibrationParticleZetaMean_mv.Value);

                // The zeta arguments are not used for this type, so nulls are accepted here.
                case CalibrationType.SizeAndConcentration:
                    return new SizeAndConcentrationCalibrationService(_projectContext);

                default:
                    throw new ArgumentException("Strategy name does not correspond to a valid Calibration Strategy");
            }
        }
    }
}
