/*
 * Turns a project item's summary statistics into display groups of labelled, formatted values with
 * units. It acts as a visitor: a Visit call asks the item to accept a summary-creating operation
 * built once in the constructor from the project context, casts the result to the expected summary
 * type, and replaces the stored group list. GetSummaryGroups then returns that list until the next
 * Visit or Reset. Recordings get four groups: rates and counts, current and blockade statistics,
 * run conditions, and parent measurements. Calibrated measurements and measurement subsets share
 * one four-group layout built from a calibrated summary, and plain measurements are not handled.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace WellaRia.Services.ProjectItem;

public class ProjectItemSummaryStatsDataService : ISummaryGroupDataService, IProjectItemDataService, IProjectItemOperationVisitor
{
    private ILogger<ProjectItemSummaryStatsDataService> _logger;
    /// <summary>
    /// Created once per service instance and reused for every visit, so all summaries are computed
    /// against the project context given to the constructor.
    /// </summary>
    private CreateSummaryOperation _createSummaryOperation;
    private IProjectContext _projectContext;

    /// <summary>
    /// Holds the groups from the most recent Visit; each Visit replaces the whole list rather than
    /// appending to it, and Reset swaps in a new empty list.
    /// </summary>
    private List<SummaryGroup> _summaryItems;

    public ProjectItemSummaryStatsDataService(ILogger<ProjectItemSummaryStatsDataService> logger, IProjectItemSummaryFactory projectItemSummaryFactory, IProjectContext projectContext)
    {
        _projectContext = projectContext;
        _summaryItems = [];
        _logger = logger;
        _createSummaryOperation = projectItemSummaryFactory.CreateSummaryOperation(_projectContext);       
    }

    /// <summary>
    /// Gives the extra text for a mode row: null when the width is NaN, so the row shows no spread,
    /// otherwise the width after a plus-minus sign; for example, width 1.5 with format "F2" gives
    /// "± 1.50" under a culture with a dot decimal separator.
    /// </summary>
    private static string? _plusMinus(double width, string format)
        => double.IsNaN(width) ? null : $"± {width.ToString(format)}";

    public void Visit(Recording recording)
    {
        _logger.LogDebug($"Retrieving summary stats from {recording.SampleName}...");

        // The cast throws InvalidCastException if the operation returns anything other than a
        // RecordingSummary for a recording.
        var summary = (RecordingSummary)recording.Accept(_createSummaryOperation);

        SummaryGroup summaryGroup1 = new SummaryGroup();
        // Run time is nullable, and a missing value is shown as the literal text "NaN" instead of
        // a formatted number.
        summaryGroup1.AddItem(new SummaryItem("Run Time", summary.RunTime_s?.ToString(StatisticFormat.RunTime_s) ?? "NaN", PhysicalUnits.Seconds));
        summaryGroup1.AddItem(new SummaryItem("Blockade Rate", summary.BlockadeRate_perMin.ToString(StatisticFormat.BlockadeRate_perMin), PhysicalUnits.ParticlesPerMinute));
        summaryGroup1.AddItem(new SummaryItem("Blockade Count", summary.BlockadeCount.ToString(), PhysicalUnits.Unitless));
        
        // Only calibration recordings gain these two rows, and their values come from the
        // recording itself rather than from its summary, so group 1 has three rows for other
        // recordings and five for calibrations.
        if (recording.RecordingType == RecordingType.Calibration)
        {
            summaryGroup1.AddItem(new SummaryItem("Raw Concentration", recording.CalibrationRawConcentration_pPerMl.ToString(StatisticFormat.Concentration_pPerMl), PhysicalUnits.ParticlesPerMilliliter));
            summaryGroup1.AddItem(new SummaryItem("Mean Calibration Particle Diameter", recording.CalibrationParticleDiameter_nm.ToString(StatisticFormat.ParticleDiameter_nm), PhysicalUnits.NanoMeters));
        }

        SummaryGroup  summaryGroup2 = new SummaryGroup();
        summaryGroup2.AddItem(new SummaryItem("Mean Current", summary.MeanCurrent_nA?.ToString(StatisticFormat.Current_nA) ?? "NaN", PhysicalUnits.NanoAmperes));
        summaryGroup2.AddItem(new SummaryItem("Mean RMS Noise", summary.MeanRmsNoise_pA.ToString(StatisticFormat.Noise_pA), PhysicalUnits.PicoAmperes));

        // Each Mean row carries the standard deviation as extra text in parentheses, while the
        // matching Mode row uses _plusMinus with the mode width.
        summaryGroup2.AddItem(new SummaryItem("Blockade Magnitude Mean", summary.BlockadeMagnitudeMean_nA.ToString(StatisticFormat.BlockadeMagnitude_nA), PhysicalUnits.NanoAmperes, $"(SD = {summary.BlockadeMagnitudeSd_nA.ToString(StatisticFormat.BlockadeMagnitude_nA)})"));
        summaryGroup2.AddItem(new SummaryItem("Blockade Magnitude Mode", summary.BlockadeMagnitudeModeCentre_nA.ToString(StatisticFormat.BlockadeMagnitude_nA), PhysicalUnits.NanoAmperes, _plusMinus(summary.BlockadeMagnitudeModeWidth_nA, StatisticFormat.BlockadeMagnitude_nA)));

        summaryGroup2.AddItem(new SummaryItem("Blockade Duration Mean", summary.BlockadeDurationMean_ms.ToString(StatisticFormat.BlockadeDuration_ms), PhysicalUnits.MilliSeconds, $"(SD = {summary.BlockadeDurationSd_ms.ToString(StatisticFormat.BlockadeDuration_ms)})"));
        summaryGroup2.AddItem(new SummaryItem("Blockade Duration Mode", summary.BlockadeDurationModeCentre_ms.ToString(StatisticFormat.BlockadeDuration_ms), PhysicalUnits.MilliSeconds, _plusMinus(summary.BlockadeDurationModeWidth_ms, StatisticFormat.BlockadeDuration_ms)));

        summaryGroup2.AddItem(new SummaryItem("Blockade FWHM Mean", summary.BlockadeFwhmMean_ms.ToString(StatisticFormat.BlockadeFwhm_ms), PhysicalUnits.MilliSeconds, $"(SD = {summary.BlockadeFwhmSd_ms.ToString(StatisticFormat.BlockadeFwhm_ms)})"));
        summaryGroup2.AddItem(new SummaryItem("Blockade FWHM Mode", summary.BlockadeFwhmModeCentre_ms.ToString(StatisticFormat.BlockadeFwhm_ms), PhysicalUnits.MilliSeconds, _plusMinus(summary.BlockadeFwhmModeWidth_ms, StatisticFormat.BlockadeFwhm_ms)));

        SummaryGroup  summaryGroup3 = new SummaryGroup();
        summaryGroup3.AddItem(new SummaryItem("Applied Voltage", summary.AppliedVoltage_mV.ToString(StatisticFormat.Voltage_mV), PhysicalUnits.MilliVolts));
        summaryGroup3.AddItem(new SummaryItem("Applied Pressure", summary.AppliedPressure_Pa.ToString(StatisticFormat.Pressure_Pa), PhysicalUnits.Pascals));
        // A custom electrolyte appends its user-given name in parentheses as extra text, and other
        // types show only their description.
        summaryGroup3.AddItem(new SummaryItem("Electrolyte", summary.ElectrolyteType.GetDescription(), PhysicalUnits.Unitless,summary.ElectrolyteType == ElectrolyteType.Custom ? $"({summary.ElectrolyteName})" : null));
        summaryGroup3.AddItem(new SummaryItem("Dilution Factor", summary.DilutionFactor.ToString(StatisticFormat.DilutionFactor), PhysicalUnits.Unitless));

        SummaryGroup summaryGroup4 = new SummaryGroup();
        // A null or empty ParentMeasurements value is shown as "None".
        summaryGroup4.AddItem(new SummaryItem("Used In Measurement(s)", string.IsNullOrEmpty(summary.ParentMeasurements) ? "None" : summary.ParentMeasurements, PhysicalUnits.Unitless));

        // The order of this list is the display order handed out by GetSummaryGroups.
        _summaryItems = [summaryGroup1, summaryGroup2, summaryGroup3, summaryGroup4];
        _logger.LogDebug($"Summary stats retrieved.");
    }

    public void Visit(Measurement measurement)
    {
        // Plain measurements have no summary layout here. ProjectItemSupported reports them as
        // unsupported, so a caller that checks it first never reaches this throw.
        throw new InvalidOperationException();
    }

    public void Visit(CalibratedMeasurement calibratedMeasurement)
    {
        _logger.LogDebug($"Retrieving summary stats from {calibratedMeasurement.Name}...");

        // As on the recording path, the cast fails if the operation returns a different summary
        // type.
        var summary = (CalibratedMeasurementSummary)calibratedMeasurement.Accept(_createSummaryOperation);
        _summaryItems = _calibratedMeasurementGroups(summary);
        _logger.LogDebug($"Summary stats retrieved.");
    }

    public void Visit(MeasurementSubset measurementSubset)
    {
        _logger.LogDebug($"Retrieving summary stats from {measurementSubset.MeasurementSubsetName}...");

        // Subsets reuse the calibrated measurement layout, so the operation must return a
        // CalibratedMeasurementSummary for them too.
        var summary = (CalibratedMeasurementSummary)measurementSubset.Accept(_createSummaryOperation);
        _summaryItems = _calibratedMeasurementGroups(summary);
        _logger.LogDebug($"Summary stats retrieved.");
    }

    /// <summary>
    /// Builds four groups in order: the calibration type, results specific to that type, particle
    /// size statistics, and the recordings used. Nullable values fall back to the text "NaN".
    /// </summary>
    private static List<SummaryGroup> _calibratedMeasurementGroups(CalibratedMeasurementSummary summary)
    {
        var summaryGroup0 = new SummaryGroup();
        summaryGroup0.AddItem(new SummaryItem("Calibration Type", WellaRia.Helpers.EnumHelper.GetDescription(summary.CalibrationType), PhysicalUnits.Unitless));

        SummaryGroup  summaryGroup1 = new SummaryGroup();
        // Only SizeAndZeta and SizeAndConcentration add rows here. Any other calibration type
        // leaves group 1 empty, but it is still returned in the list.
        switch (summary.CalibrationType)
        {
            case CalibrationType.SizeAndZeta:
                var zm = summary.ParticleZetaMean_mV?.ToString(StatisticFormat.ParticleZeta_mV) ?? "NaN";
                var zsd = summary.ParticleZetaSd_mV?.ToString(StatisticFormat.ParticleZeta_mV) ?? "NaN";
                // The three zeta percentiles become one comma-separated string in z10, z50, z90
                // order, each missing value shown as "NaN", so a missing z90 gives text ending in
                // ", NaN".
                var zpercentiles = string.Join(", ",
                [
                    summary.Z10_mV?.ToString(StatisticFormat.ParticleZeta_mV) ?? "NaN", 
                    summary.Z50_mV?.ToString(StatisticFormat.ParticleZeta_mV) ?? "NaN", 
                    summary.Z90_mV?.ToString(StatisticFormat.ParticleZeta_mV) ?? "NaN"
                ]);
                summaryGroup1.AddItem(new SummaryItem("Particle Zeta Mean", zm, 
                    PhysicalUnits.MilliVolts, $"(SD = {zsd})"));
                summaryGroup1.AddItem(new SummaryItem("z10, z50 (median), z90", zpercentiles, PhysicalUnits.MilliVolts));
                // The row label is built from the device type through DeviceTypeService, and a
                // null device type is passed as an empty string.
                summaryGroup1.AddItem(new SummaryItem(Services.Recordings.DeviceTypeService.GetChipOrNanoporeLabel(summary.DeviceType ?? string.Empty) + " Zeta", summary.NanoPoreZeta_mV?.ToString(StatisticFormat.ChipZeta_mV) ?? "NaN", PhysicalUnits.MilliVolts));
                summaryGroup1.AddItem(new SummaryItem("Calibration Particle Zeta", summary.CalibrationParticleZeta_mV?.ToString(StatisticFormat.CalibrationParticleZeta_mV) ?? "NaN", PhysicalUnits.MilliVolts));
                break;
            case CalibrationType.SizeAndConcentration:
                summaryGroup1.AddItem(new SummaryItem("Sample Raw Concentration", summary.SampleRawConcentration?.ToString(StatisticFormat.Concentration_pPerMl) ?? "NaN", PhysicalUnits.ParticlesPerMilliliter));
                summaryGroup1.AddItem(new SummaryItem("Sample Measured Concentration", summary.SampleMeasuredConcentration?.ToString(StatisticFormat.Concentration_pPerMl) ?? "NaN", PhysicalUnits.ParticlesPerMilliliter));
                break;
        }        
      
        SummaryGroup  summaryGroup2 = new SummaryGroup();
        summaryGroup2.AddItem(new SummaryItem("Particle Count", summary.ParticleCount.ToString(), PhysicalUnits.Unitless));
        summaryGroup2.AddItem(new SummaryItem("Particle Diameter Mean", summary.ParticleDiameterMean_nm.ToString(StatisticFormat.ParticleDiameter_nm), PhysicalUnits.NanoMeters, $"(SD = {summary.ParticleDiameterSd_nm.ToString(StatisticFormat.ParticleDiameterSd_nm)})"));
        summaryGroup2.AddItem(new SummaryItem("Particle Diameter Mode", summary.ParticleDiameterModeCentre_nm.ToString(StatisticFormat.ParticleDiameterMode_nm), PhysicalUnits.NanoMeters, _plusMinus(summary.ParticleDiameterModeWidth_nm, StatisticFormat.ParticleDiameterMode_nm)));
        // The diameter percentiles are non-nullable here and are joined in d10, d50, d90 order
        // into a single value cell.
        var percentiles = string.Join(", ", [
            summary.D10_nm.ToString(StatisticFormat.ParticleDiameterPercentile_nm), 
            summary.D50_nm.ToString(StatisticFormat.ParticleDiameterPercentile_nm), 
            summary.D90_nm.ToString(StatisticFormat.ParticleDiameterPercentile_nm)
        ]);
        summaryGroup2.AddItem(new SummaryItem("d10, d50 (median), d90", percentiles, PhysicalUnits.NanoMeters));
        summaryGroup2.AddItem(new SummaryItem("d90/d10", summary.D90_D10.ToString(StatisticFormat.DiameterRatio), PhysicalUnits.Unitless));
        summaryGroup2.AddItem(new SummaryItem("Span", summary.Span.ToString(StatisticFormat.DiameterRatio), PhysicalUnits.Unitless));
        summaryGroup2.AddItem(new SummaryItem("Smallest Particle Detected", summary.SmallestParticleDetected_nm.ToString(StatisticFormat.ParticleDiameter_nm), PhysicalUnits.NanoMeters));
        summaryGroup2.AddItem(new SummaryItem("Largest Particle Detected", summary.LargestParticleDetected_nm.ToString(StatisticFormat.ParticleDiameter_nm), PhysicalUnits.NanoMeters));

        // Only this group is flagged ListsRecordings, and its two rows hold the summary's sample
        // and calibration recordings as their values.
        SummaryGroup  summaryGroup3 = new SummaryGroup { ListsRecordings = true };
        
        summaryGroup3.AddItem(new SummaryItem("Sample Recording(s)", summary.SampleRecordings, PhysicalUnits.Unitless));
        summaryGroup3.AddItem(new SummaryItem("Calibration Recording(s)", summary.CalibrationRecordings, PhysicalUnits.Unitless));

        return [summaryGroup0, summaryGroup1, summaryGroup2, summaryGroup3];
    }

    public void Reset()
    {
        // Assigns a new list rather than clearing the old one, so a list already returned by
        // GetSummaryGroups keeps its previous contents.
        _summaryItems = [];
    }

    public IReadOnlyList<SummaryGroup> GetSummaryGroups()
    {
        // Returns the stored list itself, not a copy. It is empty until a Visit succeeds, and
        // again after Reset.
        return _summaryItems;
    }

    public bool ProjectItemSupported(IProjectItem projectItem)
    {
        // Compares the exact runtime type, so only an instance whose type is exactly Measurement
        // is rejected, and subclasses of Measurement count as supported.
        return projectItem.GetType() != typeof(Measurement);
    }
}
