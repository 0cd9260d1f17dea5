/*
 * Checks the checks made before a calibrated measurement is created: form validation of the
 * configuration and recording counts, the data-quality hard conditions between and within
 * recording groups, and the in-progress flag when a check throws. _config builds configurations
 * with a PBS electrolyte and a calibrant zeta of -30 mV. _recordings builds recordings whose
 * pressures rise by 100 Pa. _dataQualityService wires the real condition services and needs a
 * substituted project context only where the blockade-rate gradient is read.
 */
using NSubstitute;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements.Calibration.Validation;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using static Domain.Tests.DomainTestData;

namespace Domain.Tests;

/// <summary>Form validation and the data-quality hard conditions of a calibration.</summary>
public class CalibrationValidationTests
{
    /// <summary>
    /// A complete configuration by default, so each test changes only the type, the name, or a
    /// field it clears.
    /// </summary>
    private static UserDefinedCalibrationConfig _config(CalibrationType calibrationType, string name = "Calibrated 1") =>
        new(Substitute.For<IProjectItemHandleService>())
        {
            CalibrationType = calibrationType,
            CalibratedMeasurementName = name,
            Electrolyte = ElectrolyteType.PBS_137mM,
            CalibrationParticleZetaMean_mV = -30,
        };

    private static List<Recording> _recordings(int count, RecordingType type = RecordingType.Sample)
        => Enumerable.Range(0, count).Select(i => Recording(type, pressure_Pa: 100 * i)).ToList();

    /// <summary>
    /// Size-and-concentration passes with 1 to 3 recordings of each kind and is refused with 0 or
    /// 4. Size-and-zeta passes with 4 calibration recordings and 1 sample recording, and is refused
    /// with 3 calibration or 2 sample recordings. Any refused case reports exactly one failure.
    /// </summary>
    [Theory]
    [InlineData(CalibrationType.SizeAndConcentration, 1, 1, true)]
    [InlineData(CalibrationType.SizeAndConcentration, 3, 3, true)]
    [InlineData(CalibrationType.SizeAndConcentration, 0, 1, false)]
    [InlineData(CalibrationType.SizeAndConcentration, 4, 1, false)]
    [InlineData(CalibrationType.SizeAndConcentration, 1, 4, false)]
    [InlineData(CalibrationType.SizeAndZeta, 4, 1, true)]
    [InlineData(CalibrationType.SizeAndZeta, 3, 1, false)]
    [InlineData(CalibrationType.SizeAndZeta, 4, 2, false)]
    public void FormValidation_AcceptsOnlyTheRecordingCountsTheCalibrationTypeNeeds(CalibrationType calibrationType,
        int calibrationRecordings, int sampleRecordings, bool valid)
    {
        Assert.Equal(valid, new CalibrationConfigurationFromValidationService().ConfigValid(_config(calibrationType),
            _recordings(calibrationRecordings, RecordingType.Calibration), _recordings(sampleRecordings), out var failures));
        Assert.Equal(valid ? 0 : 1, failures.Count);
    }

    [Theory]
    [InlineData("")]
    [InlineData("   ")]
    public void FormValidation_RefusesAnEmptyName(string name)
    {
        Assert.False(new CalibrationConfigurationFromValidationService().ConfigValid(_config(CalibrationType.SizeAndConcentration, name),
            _recordings(1, RecordingType.Calibration), _recordings(1), out var failures));
        Assert.Equal("Please specify a name for your calibrated measurement.", Assert.Single(failures).Message);
    }

    /// <summary>
    /// Both configurations lose their calibrant zeta; the size-and-zeta one has recording counts
    /// that the count test accepts, so the missing zeta is what refuses it.
    /// </summary>
    [Fact]
    public void FormValidation_AsksForTheCalibrantZetaOnlyForSizeAndZeta()
    {
        var sizeAndZeta = _config(CalibrationType.SizeAndZeta);
        sizeAndZeta.CalibrationParticleZetaMean_mV = null;
        var sizeAndConcentration = _config(CalibrationType.SizeAndConcentration);
        sizeAndConcentration.CalibrationParticleZetaMean_mV = null;

        Assert.True(sizeAndZeta.CalibrationParticleZetaRequired());
        Assert.False(sizeAndConcentration.CalibrationParticleZetaRequired());
        Assert.False(new CalibrationConfigurationFromValidationService().ConfigValid(sizeAndZeta,
            _recordings(4, RecordingType.Calibration), _recordings(1), out _));
        Assert.True(new CalibrationConfigurationFromValidationService().ConfigValid(sizeAndConcentration,
            _recordings(1, RecordingType.Calibration), _recordings(1), out _));
    }

    /// <summary>
    /// The soft-condition services get null dependencies; these tests call only the hard-condition
    /// checks.
    /// </summary>
    private static DataQualityService _dataQualityService(IProjectContext projectContext) => new(
        new SizeAndConcentrationHardConditionsService(projectContext), new SizeAndConcentrationSoftConditionsService(null!),
        new SizeAndZetaHardConditionsService(Substitute.For<ISAndZRecordingService>()),
        new SizeAndZetaSoftConditionsService(Substitute.For<ISAndZRecordingService>(), null!), new SharedHardConditionsService(),
        new SharedSoftConditionsService(null!), Substitute.For<IProjectItemHandleService>());

    /// <summary>
    /// Each sample recording differs from the default calibration recording (NP-1, stretch 45, 250
    /// kHz, Exoid) in one property and is paired with the failure text it should cause; the first
    /// one matches and should pass.
    /// </summary>
    public static TheoryData<Recording, string?> SampleRecordingsAgainstACalibrationOnNP1 => new()
    {
        { Recording(), null },
        { Recording(nanoporeId: "NP-2"), "nanopore" },
        { Recording(stretch: 40f), "All Recordings must have the same stretch." },
        { Recording(sampleFrequency_Hz: 500_000), "All recordings must use the same sample rate." },
        { Recording(deviceType: "NPS"), "All recordings must be from the same instrument type." },
    };

    [Theory]
    [MemberData(nameof(SampleRecordingsAgainstACalibrationOnNP1))]
    public void HardConditions_FailWhenSampleAndCalibrationRecordingsDoNotMatch(Recording sampleRecording, string? expectedFailure)
    {
        var failures = new List<FailedRecordingGroupPairDataQualityCheckResult>();

        var passed = _dataQualityService(null!).CheckRecordingGroupPairHardConditions(CalibrationType.SizeAndConcentration,
            [Recording(RecordingType.Calibration)], [sampleRecording], failures);

        Assert.Equal(expectedFailure == null, passed);
        if (expectedFailure != null)
            Assert.Contains(expectedFailure, Assert.Single(failures).FailMessage, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The gradient of blockade rate against pressure must be negative for an NPS device and
    /// positive for an Exoid one; each wrong sign gives one failure.
    /// </summary>
    [Theory]
    [InlineData("NPS", -0.5, true)]
    [InlineData("NPS", 0.5, false)]
    [InlineData("Exoid", 0.5, true)]
    [InlineData("Exoid", -0.5, false)]
    public void HardConditions_PulsoidBlockadeRateMustFallAsPressureRises_ExoidsMustRise(string deviceType, double gradient, bool passes)
    {
        var projectContext = Substitute.For<IProjectContext>();
        // CreateUnitOfWork on the substitute returns an auto-created substitute, so the gradient
        // can be stubbed through the chain, for any recordings passed in.
        projectContext.CreateUnitOfWork().BlockadeRepository.GetGradientOfBlockadeRateVsPressureFromRecordings(default!).ReturnsForAnyArgs(gradient);
        var failures = new List<FailedRecordingGroupDataQualitycheckResult>();

        Assert.Equal(passes, _dataQualityService(projectContext).CheckRecordingGroupHardConditions(CalibrationType.SizeAndConcentration,
            [Recording(pressure_Pa: 100, deviceType: deviceType), Recording(pressure_Pa: 200, deviceType: deviceType)], failures));
        Assert.Equal(passes ? 0 : 1, failures.Count);
    }

    [Fact]
    public void DataQualityCheck_ThatThrows_IsNoLongerInProgress()
    {
        // e.g. recordings of two instrument types: SAndZRecordingService refuses them; the dialog must not stay "Validating"
        var formValidation = Substitute.For<ICalibrationConfigurationFormValidationService>();
        formValidation.ConfigValid(default!, default!, default!, out _).ReturnsForAnyArgs(true);
        var dataQuality = Substitute.For<IDataQualityService>();
        dataQuality.CheckRecordingGroupHardConditions(default, default!, default!)
            .ReturnsForAnyArgs(_ => throw new ArgumentException("All recordings must be from the same device type."));
        var config = _config(CalibrationType.SizeAndZeta);
        var results = new CalibrationConfigurationValidityResults(config);

        // The exception still reaches the caller, but the results object must have left its
        // in-progress state anyway.
        Assert.ThrowsAny<Exception>(() => new CalibratedMeasurementLifeCycleService(null!, formValidation, dataQuality,
            Substitute.For<IProjectItemHandleService>(), null!).CheckConfigValidity(config, results));
        Assert.False(results.TestInProgress);
    }
}
