/*
 * Checks that the calibrators made by CalibrationServiceFactory turn a sample recording's
 * blockades into particle diameters and, for size-and-zeta, into zeta potentials. Repositories of
 * a substituted unit of work stand in for the project: every recording reports the same mean
 * inverse FWHM and mean cube root of dI/I, so the 100 nm calibrant sets the scale. Each test
 * builds measurements and recordings, asks the factory for a service, and runs one batch through
 * _calibrate.
 */
using System.Linq.Expressions;
using NSubstitute;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements.Calibration;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using static Domain.Tests.DomainTestData;

namespace Domain.Tests;

/// <summary>The calibration services turn the sample blockades into particles.</summary>
public class CalibrationTests
{
    private readonly IUnitOfWork _uow = Substitute.For<IUnitOfWork>();
    private readonly CalibrationServiceFactory _calibrationServiceFactory;

    public CalibrationTests()
    {
        var projectContext = Substitute.For<IProjectContext>();
        projectContext.CreateUnitOfWork().Returns(_uow);
        _calibrationServiceFactory = new CalibrationServiceFactory(projectContext);

        // All calibration recordings pass particles equally fast, and the 100 nm calibrant blockades have a
        // mean cube root of dI/I of 0.1 (dI/I = 0.001): a particle of dI/I = 0.001 is 100 nm across.
        _uow.BlockadeRepository.GetMeanFwhmInverseFromRecording(Arg.Any<Recording>()).Returns(1.0);
        _uow.BlockadeRepository.GetMeanCubeRootDiOverIFromRecording(Arg.Any<Recording>()).Returns(0.1);
    }

    /// <summary>
    /// Serves the given blockades as page 0 of the sample recording, wraps both measurements in a
    /// CalibratedMeasurement and runs one batch of up to 1000 particles; the test must pass the
    /// recording that the calibrator is expected to read from.
    /// </summary>
    private IReadOnlyList<Particle> _calibrate(ICalibrationService calibrationService, CalibrationType calibrationType,
        Measurement sample, Measurement calibration, Recording sampleRecording, params Blockade[] sampleBlockades)
    {
        _uow.BlockadeRepository.GetPageFromRecording(sampleRecording, Arg.Is(0), Arg.Any<int>(), Arg.Any<Expression<Func<Blockade, double>>>())
            .Returns(sampleBlockades);
        var calibratedMeasurement = new CalibratedMeasurement(calibration, sample, "Calibrated", calibrationType);

        calibrationService.CreateCalibrator(calibratedMeasurement, sample, calibration).CalibrateNextBatch(1000, out var particles);
        return particles;
    }

    [Fact]
    public void SizeAndConcentration_GivesTheDiameterOfEachBlockadeOfTheLowestPressureSampleRecording()
    {
        var sample = Measurement(RecordingType.Sample, CalibrationType.SizeAndConcentration);
        var calibration = Measurement(RecordingType.Calibration, CalibrationType.SizeAndConcentration);
        // Only the 100 Pa recording has blockades stubbed, so particles come back only if the
        // calibrator picks the lowest-pressure recording over the 500 Pa one.
        var lowPressureRecording = Recording(pressure_Pa: 100);
        _uow.RecordingRepository.GetAllFromMeasurement(sample).Returns([Recording(pressure_Pa: 500), lowPressureRecording]);
        _uow.RecordingRepository.GetAllFromMeasurement(calibration).Returns([Recording(RecordingType.Calibration)]);

        var particles = _calibrate(_calibrationServiceFactory.Create(CalibrationType.SizeAndConcentration, null, null),
            CalibrationType.SizeAndConcentration, sample, calibration, lowPressureRecording,
            Blockade(1, 10, 0.01), Blockade(2, -10, 0.08), Blockade(3, 10, 0.27));

        // Diameter is 100 nm times the cube root of dI/I over 0.001: 0.01/10 gives 100, 0.27/10 =
        // 0.027 gives 300, and blockade 2 at 0.08 over a baseline of -10 is still expected at 200,
        // so the sign of the ratio must not matter.
        Assert.Equal([100, 200, 300], particles.Select(p => Math.Round(p.Diameter_nM, 6)));
        Assert.Equal(Math.PI / 6 * 100 * 100 * 100, particles[0].Volume_nMCubed, 6);
        Assert.All(particles, p => Assert.Null(p.Charge_mV));
    }

    [Fact]
    public void SizeAndZeta_GivesTheZetaOfEachSampleBlockadeFromTheCalibrantSpeeds()
    {
        // With these constants, speed(300, 200, -25) = 1 + 0.2 - 0.42 = 0.78 per ms and speed(300,
        // 200, -40) = 1.2 - 0.87 = 0.33, while the calibrant at 300 mV and 0 Pa moves at 1 - 0.57
        // = 0.43.
        const double nanoporeZeta_mV = -11, calibrantZeta_mV = -30, speedPerZetaVolt = 0.1, speedPerMmH2O = 0.01;
        // Particle speed (1/ms): convection 1 + pressure-driven part + electrophoresis, the same at every pore position.
        static double speed(double bias_mV, double pressure_Pa, double zeta_mV)
            => 1 + speedPerMmH2O * pressure_Pa / 10 + speedPerZetaVolt * (zeta_mV - nanoporeZeta_mV) * bias_mV / 1000;

        var sample = Measurement(RecordingType.Sample, CalibrationType.SizeAndZeta);
        var calibration = Measurement(RecordingType.Calibration, CalibrationType.SizeAndZeta);
        // Recording(type, bias, pressure): three biases at 0 Pa, and the 300 mV bias again at 500
        // Pa, each returned by its own zeta recording query.
        var v1p1 = Recording(RecordingType.Calibration, 300, 0);
        var v2p1 = Recording(RecordingType.Calibration, 225, 0);
        var v3p1 = Recording(RecordingType.Calibration, 150, 0);
        var v1p2 = Recording(RecordingType.Calibration, 300, 500);
        _uow.RecordingRepository.GetZetaV1P1FromCalibrationMeasurement(calibration).Returns(v1p1);
        _uow.RecordingRepository.GetZetaV2P1FromCalibrationMeasurement(calibration).Returns(v2p1);
        _uow.RecordingRepository.GetZetaV3P1FromCalibrationMeasurement(calibration).Returns(v3p1);
        _uow.RecordingRepository.GetZetaV1P2FromCalibrationMeasurement(calibration).Returns(v1p2);
        _uow.RecordingRepository.GetAllFromMeasurement(calibration).Returns([v1p1, v2p1, v3p1, v1p2]);
        foreach (var calibrationRecording in new[] { v1p1, v2p1, v3p1, v1p2 })
            _uow.BlockadeRepository.GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(calibrationRecording)
                .Returns(PorePositions.Select(p => Tuple.Create(p, speed(calibrationRecording.RecordingBias, calibrationRecording.RecordingPressure, calibrantZeta_mV))).ToArray());
        var sampleRecording = Recording(RecordingType.Sample, 300, 200);
        _uow.RecordingRepository.GetAllFromMeasurement(sample).Returns([sampleRecording]);

        var particles = _calibrate(_calibrationServiceFactory.Create(CalibrationType.SizeAndZeta, nanoporeZeta_mV, calibrantZeta_mV),
            CalibrationType.SizeAndZeta, sample, calibration, sampleRecording,
            Blockade(1, 10, 0.01, _ => speed(300, 200, -25)), Blockade(2, 10, 0.08, _ => speed(300, 200, -40)));

        Assert.Equal([-25, -40], particles.Select(p => Math.Round(p.Charge_mV!.Value, 6)));
        // Both sample blockades have a baseline of 10, so dI/I is 0.001 and 0.008, giving 100 and
        // 200 nm.
        Assert.Equal([100, 200], particles.Select(p => Math.Round(p.Diameter_nM, 6)));
    }
}
