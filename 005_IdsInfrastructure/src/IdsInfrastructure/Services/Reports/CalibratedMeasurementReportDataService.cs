/*
 * Builds a calibrated-measurement report. It first loads the sample and calibration measurements
 * and their recordings in one unit of work, then fills each report section from them. Numbers are
 * formatted with the invariant culture and a StatisticFormat string, and null or non-finite values
 * become "N/A". Most per-recording statistics open their own short unit of work and catch
 * exceptions, so one failing query yields "N/A" or a zero count instead of failing the whole
 * report. Sample recordings always precede calibration recordings in the combined lists, which
 * fixes the row order of the QC, blockade and filter tables.
 */
using System.Globalization;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Helpers;
using WellaRia.Helpers.Entitites.SelectionCriteria;
using WellaRia.Other.Reports;
using WellaRia.Other.Widgets;
using WellaRia.Services.Measurements.Calibration.Validation;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;

namespace IdsInfrastructure.Services.Reports;

public class CalibratedMeasurementReportDataService : ICalibratedMeasurementReportDataService
{
    /// <summary>
    /// Invariant culture keeps the decimal separator and date text the same whatever the machine
    /// locale is.
    /// </summary>
    private static readonly CultureInfo _inv = CultureInfo.InvariantCulture;

    private IProjectContext _projectContext;
    private IDataQualityService _dataQualityService;
    /// <summary>
    /// Stamped into every report as its template version.
    /// </summary>
    private const string TemplateVersionString = "1.0";
    /// <summary>
    /// Placeholder for missing values. _formatMeanSd and _formatModeWidth compare formatted text
    /// against it, so changing it changes no logic.
    /// </summary>
    private const string NotAvailable = "N/A";
    /// <summary>
    /// Maximum length of a displayed sample name, counting the trailing ellipsis added by
    /// _truncate.
    /// </summary>
    private const int SampleNameMaxLength = 24;
    /// <summary>
    /// Label of the extra filter row for filters defined on the calibrated measurement itself, not
    /// on a recording.
    /// </summary>
    private const string CalibratedMeasurementFilterRowName = "Calibrated measurement";

    /// <summary>
    /// Both dependencies are only stored here. Every database read later creates its own unit of
    /// work from _projectContext.
    /// </summary>
    public CalibratedMeasurementReportDataService(IProjectContext projectContext,
        IDataQualityService dataQualityService)
    {
        _projectContext = projectContext;
        _dataQualityService = dataQualityService;
    }
    
    #region Report Building

    /// <summary>
    /// The summary is computed before the repository reads. All section builders run after the unit
    /// of work below is disposed, and those needing more data open their own. GeneratedDate uses
    /// local time (DateTime.Now), not UTC.
    /// </summary>
    public CalibratedMeasurementReport Build(
        CalibratedMeasurement calibratedMeasurement,
        string analysisSoftware)
    {
        var summary = new CreateSummaryOperation(_projectContext).Visit(calibratedMeasurement);

        List<Recording> sampleRecordings;
        List<Recording> calibrationRecordings;
        Measurement sampleMeasurement;
        Measurement calibrationMeasurement;
        // This unit of work is disposed when the block ends. The recordings are therefore copied
        // with ToList while it is still open.
        using (var unitOfWork = _projectContext.CreateUnitOfWork())
        {
            sampleMeasurement =
                unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
            calibrationMeasurement =
                unitOfWork.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(
                    calibratedMeasurement);

            sampleRecordings = unitOfWork.RecordingRepository.GetAllFromMeasurement(sampleMeasurement).ToList();
            calibrationRecordings =
                unitOfWork.RecordingRepository.GetAllFromMeasurement(calibrationMeasurement).ToList();
        }

        // Sample recordings come first, then calibration recordings. QC and blockade statistic
        // rows follow this order.
        var allRecordings = sampleRecordings.Concat(calibrationRecordings).ToList();

        return new CalibratedMeasurementReport
        {
            HeaderTitle = calibratedMeasurement.Name,
            GeneratedDate = DateTime.Now,
            TemplateVersion = TemplateVersionString,
            CalibrationType = calibratedMeasurement.CalibrationType,
            SampleStatistics = _buildSampleStatistics(calibratedMeasurement, summary),
            QualityControlColumnHeaders = _buildQualityControlColumnHeaders(),
            QualityControl = _buildQualityControl(allRecordings),
            BlockadeStatistics = _buildBlockadeStatistics(allRecordings),
            Filters = _buildFilters(calibratedMeasurement, sampleMeasurement, sampleRecordings, calibrationMeasurement,
                calibrationRecordings),
            MeasurementDetails = _buildMeasurementDetails(sampleRecordings, allRecordings),
            AnalysisDetails = _buildAnalysisDetails(calibratedMeasurement, calibrationMeasurement,
                calibrationRecordings,
                analysisSoftware),
            Warnings = _buildWarnings(calibratedMeasurement.CalibrationType, sampleRecordings, calibrationRecordings),
        };
    }

    private ReportSampleStatistics _buildSampleStatistics(
        CalibratedMeasurement calibratedMeasurement,
        CalibratedMeasurementSummary summary)
    {
        // Zeta statistics apply only to SizeAndZeta, and raw concentration applies only to
        // SizeAndConcentration. Any other type leaves both groups null.
        bool isParticle = calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta;
        bool isRaw = calibratedMeasurement.CalibrationType == CalibrationType.SizeAndConcentration;
        // Coefficient of variation in percent: an sd of 15 nm over a mean of 100 nm gives 15. A
        // zero mean gives an infinite or NaN result, which _format prints as "N/A".
        double polydispersityPercent =
            summary.ParticleDiameterSd_nm / summary.ParticleDiameterMean_nm * 100;

        // Fields that don't apply to the calibration type are null rather than "N/A". This keeps
        // "not applicable" apart from "not available".
        return new ReportSampleStatistics
        {
            CalibrationType = calibratedMeasurement.CalibrationType.GetDescription(),
            MeanParticleDiameter = _format(summary.ParticleDiameterMean_nm,
                StatisticFormat.ParticleDiameter_nm),
            MeanParticleDiameterSd = _format(summary.ParticleDiameterSd_nm,
                StatisticFormat.ParticleDiameterSd_nm),
            D10 = _format(summary.D10_nm, StatisticFormat.ParticleDiameterPercentile_nm),
            D50 = _format(summary.D50_nm, StatisticFormat.ParticleDiameterPercentile_nm),
            D90 = _format(summary.D90_nm, StatisticFormat.ParticleDiameterPercentile_nm),
            D90OverD10 = _format(summary.D90_D10, StatisticFormat.DiameterRatio),
            Span = _format(summary.Span, StatisticFormat.DiameterRatio),
            PolydispersityPercent = _format(polydispersityPercent, StatisticFormat.Polydispersity_percent),
            MeanParticleZeta = isParticle
                ? _format(summary.ParticleZetaMean_mV, StatisticFormat.ParticleZeta_mV)
                : null,
            MeanParticleZetaSd = isParticle
                ? _format(summary.ParticleZetaSd_mV, StatisticFormat.ParticleZeta_mV)
                : null,
            Z10 = isParticle ? _format(summary.Z10_mV, StatisticFormat.ParticleZeta_mV) : null,
            Z50 = isParticle ? _format(summary.Z50_mV, StatisticFormat.ParticleZeta_mV) : null,
            Z90 = isParticle ? _format(summary.Z90_mV, StatisticFormat.ParticleZeta_mV) : null,
            Iqr = isParticle ? _resolveZetaIqr(calibratedMeasurement) : null,
            RawConcentration =
                isRaw ? _formatConcentration(summary.SampleRawConcentration) : null,
        };
    }

    /// <summary>
    /// Reads the zeta interquartile range in a separate unit of work. Any exception from the query
    /// becomes "N/A" instead of failing the sample statistics.
    /// </summary>
    private string _resolveZetaIqr(CalibratedMeasurement calibratedMeasurement)
    {
        try
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();
            return _format(
                unitOfWork.ParticleRepository.GetParticleZetaIqrFromCalibratedMeasurement(calibratedMeasurement),
                StatisticFormat.ParticleZeta_mV);
        }
        catch
        {
            return NotAvailable;
        }
    }

    /// <summary>
    /// The first two headers match each row's RecordingName and RecordingType. The last four match,
    /// in order, the four strings from _buildQcValues.
    /// </summary>
    private static IReadOnlyList<string> _buildQualityControlColumnHeaders() =>
    [
        "Recording",
        "Type",
        "Rate (blockades/min)",
        "Blockade Count",
        "Mean Current (nA)",
        "Mean RMS Noise (pA)"
    ];
    
    /// <summary>
    /// Builds one row per recording in the order given. HasFilter is true whenever a filter object
    /// exists, even one with no user-defined clauses.
    /// </summary>
    private IReadOnlyList<ReportQcRow> _buildQualityControl(IReadOnlyList<Recording> recordings)
    {
        var rows = new List<ReportQcRow>();

        foreach (var recording in recordings)
        {
            rows.Add(new ReportQcRow
            {
                RecordingName = _formatRecordingName(recording),
                RecordingType = recording.RecordingType.GetDescription(),
                HasFilter = recording.Filter != null,
                Values = _buildQcValues(recording),
            });
        }

        return rows;
    }

    /// <summary>
    /// Each database-backed value runs in its own unit of work inside _tryGetStat. One failing
    /// query therefore makes only that cell "N/A".
    /// </summary>
    private IReadOnlyList<string> _buildQcValues(Recording recording)
    {
        var rate = _tryGetStat(() =>
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();
            // Multiplying by 60 turns a per-second frequency into the per-minute rate named in the
            // header: 0.5 per second becomes 30 per minute.
            return _format(unitOfWork.BlockadeRepository.GetBlockadeFreqFromRecording(recording) * 60,
                StatisticFormat.BlockadeRate_perMin);
        });
        var blockadeCount = _tryGetStat(() =>
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();
            // The count is a plain integer rendered with the invariant culture, so it has no
            // format string and no "N/A" for non-finite values.
            return unitOfWork.BlockadeRepository.GetBlockadeCountFromRecording(recording)
                .ToString(_inv);
        });

        // Mean current comes from the recording itself with no query. A missing value shows as
        // "N/A".
        var meanCurrent = recording.AverageSignal_nA.HasValue
            ? _format(recording.AverageSignal_nA.Value, StatisticFormat.Current_nA)
            : NotAvailable;

        var meanRms = _tryGetStat(() =>
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();
            return _format(
                unitOfWork.BlockadeRepository
                    .GetMeanRMSNoiseAccrossBlockadesInRecording(recording),
                StatisticFormat.Noise_pA);
        });

        // The order must match the last four entries of _buildQualityControlColumnHeaders.
        return new[] { rate, blockadeCount, meanCurrent, meanRms };
    }

    /// <summary>
    /// Builds one blockade-statistics row per recording. Each cell joins a mean with its SD, or a
    /// modal centre with its bin width.
    /// </summary>
    private IReadOnlyList<ReportBlockadeStatisticsRow> _buildBlockadeStatistics(
        IReadOnlyList<Recording> recordings)
    {
        var rows = new List<ReportBlockadeStatisticsRow>();

        foreach (var recording in recordings)
        {
            var displayBias_mV = recording.GetDisplayBias_mV();
            var pressure_Pa = recording.GetDisplayPressure_Pa();

            // Builds the same label format as _formatRecordingName, so these rows can be matched
            // by name to the QC table.
            var recordingName =
                $"{_truncate(recording.SampleName, SampleNameMaxLength)} {displayBias_mV.ToString(_inv)} mV {pressure_Pa.ToString(_inv)} Pa";

            RecordingSummary summary;
            // If the summary throws, the recording still gets a row with all six statistics "N/A".
            // The continue skips the normal row so the loop goes on to the next recording.
            try
            {
                summary = new CreateSummaryOperation(_projectContext).Visit(recording);
            }
            catch
            {
                rows.Add(new ReportBlockadeStatisticsRow
                {
                    RecordingName = recordingName,
                    MagnitudeMean = NotAvailable,
                    MagnitudeMode = NotAvailable,
                    DurationMean = NotAvailable,
                    DurationMode = NotAvailable,
                    FwhmMean = NotAvailable,
                    FwhmMode = NotAvailable,
                });
                continue;
            }

            rows.Add(new ReportBlockadeStatisticsRow
            {
                RecordingName = recordingName,
                MagnitudeMean = _formatMeanSd(summary.BlockadeMagnitudeMean_nA,
                    summary.BlockadeMagnitudeSd_nA,
                    StatisticFormat.BlockadeMagnitude_nA),
                MagnitudeMode = _formatModeWidth(summary.BlockadeMagnitudeModeCentre_nA,
                    summary.BlockadeMagnitudeModeWidth_nA,
                    StatisticFormat.BlockadeMagnitude_nA),
                DurationMean = _formatMeanSd(summary.BlockadeDurationMean_ms, summary.BlockadeDurationSd_ms,
                    StatisticFormat.BlockadeDuration_ms),
                DurationMode = _formatModeWidth(summary.BlockadeDurationModeCentre_ms,
                    summary.BlockadeDurationModeWidth_ms,
                    StatisticFormat.BlockadeDuration_ms),
                FwhmMean = _formatMeanSd(summary.BlockadeFwhmMean_ms, summary.BlockadeFwhmSd_ms,
                    StatisticFormat.BlockadeFwhm_ms),
                FwhmMode = _formatModeWidth(summary.BlockadeFwhmModeCentre_ms,
                    summary.BlockadeFwhmModeWidth_ms,
                    StatisticFormat.BlockadeFwhm_ms),
            });
        }

        return rows;
    }

    /// <summary>
    /// Formats summary mean and population SD on one line: "mean (sd)". When only mean is available, returns mean alone.
    /// </summary>
    private static string _formatMeanSd(double mean, double sd, string statisticFormat)
    {
        // If the mean is not available, the SD is dropped even when finite. A mean of 1.2 with a
        // NaN SD yields just "1.2".
        string meanText = _format(mean, statisticFormat);
        if (meanText == NotAvailable || !double.IsFinite(sd))
            return meanText;

        // For example, "1.20 (0.35)", with both parts using the same format string.
        return $"{meanText} ({_format(sd, statisticFormat)})";
    }

    /// <summary>
    /// Formats modal bin centre and histogram bin width: "centre ± width". When only centre is available, returns centre alone.
    /// </summary>
    private static string _formatModeWidth(double centre, double width, string statisticFormat)
    {
        string centreText = _format(centre, statisticFormat);
        // As in _formatMeanSd, an unavailable centre suppresses the width, and a non-finite width
        // leaves the centre alone.
        if (centreText == NotAvailable || !double.IsFinite(width))
            return centreText;

        // For example, "0.50 ± 0.10": the modal bin centre plus or minus the histogram bin width.
        return $"{centreText} ± {_format(width, statisticFormat)}";
    }

    /// <summary>
    /// Adds one row per recording that has at least one user-defined clause, then one optional row
    /// for the calibrated measurement's own filter.
    /// </summary>
    private IReadOnlyList<ReportFilterRow> _buildFilters(
        CalibratedMeasurement calibratedMeasurement,
        Measurement sampleMeasurement,
        IReadOnlyList<Recording> sampleRecordings,
        Measurement calibrationMeasurement,
        IReadOnlyList<Recording> calibrationRecordings)
    {
        var rows = new List<ReportFilterRow>();

        // Each recording is paired with the measurement it came from, because the unfiltered count
        // is queried per recording within that measurement.
        var measurementRows = sampleRecordings.Select(r => (Recording: r, Measurement: sampleMeasurement))
            .Concat(calibrationRecordings.Select(r => (Recording: r, Measurement: calibrationMeasurement)));

        foreach (var (recording, measurement) in measurementRows)
        {
            // A filter with no user-defined clauses counts as no filter, so no row is added.
            if (recording.Filter == null || recording.Filter.UserDefinedClauses.Count == 0)
                continue;

            rows.Add(new ReportFilterRow
            {
                ProjectItemName = _formatRecordingName(recording),
                Filter = _describeFilter(recording.Filter.UserDefinedClauses),
                FailCount = _tryGetCount(() =>
                {
                    using var unitOfWork = _projectContext.CreateUnitOfWork();
                    int unfilteredCount =
                        unitOfWork.BlockadeRepository.GetUnfilteredBlockadeCountFromRecordingInMeasurement(recording,
                            measurement);
                    int filteredCount = unitOfWork.BlockadeRepository.GetBlockadeCountFromRecording(recording);
                    // The fail count is the number of blockades removed by filtering: 100
                    // unfiltered minus 80 filtered gives 20. A negative difference is clamped to
                    // 0.
                    return Math.Max(0, unfilteredCount - filteredCount);
                }),
            });
        }

        // Same rule as for recordings: this row appears only when the calibrated measurement's
        // filter has user-defined clauses.
        if (calibratedMeasurement.Filter != null && calibratedMeasurement.Filter.UserDefinedClauses.Count > 0)
        {
            rows.Add(new ReportFilterRow
            {
                ProjectItemName = CalibratedMeasurementFilterRowName,
                Filter = _describeFilter(calibratedMeasurement.Filter.UserDefinedClauses),
                FailCount = _tryGetCount(() =>
                {
                    using var unitOfWork = _projectContext.CreateUnitOfWork();
                    int unfilteredCount =
                        unitOfWork.BlockadeRepository.GetUnfilteredBlockadeCountFromCalibratedMeasurement(
                            calibratedMeasurement);
                    int filteredCount =
                        unitOfWork.BlockadeRepository.GetBlockadeCountFromCalibratedMeasurement(
                            calibratedMeasurement);
                    return Math.Max(0, unfilteredCount - filteredCount);
                }),
            });
        }

        return rows;
    }
    
    private static string _describeFilter(IReadOnlyList<IUserDefinedClause> clauses)
    {
        // Clause descriptions are joined with "; " in list order.
        return string.Join("; ", clauses.Select(c => UserDefinedClauseHelper.GetDescription(c)));
    }
    
    /// <summary>
    /// Any exception gives 0, which looks the same in the report as a genuine zero fail count.
    /// </summary>
    private static int _tryGetCount(Func<int> getCount)
    {
        try
        {
            return getCount();
        }
        catch
        {
            return 0;
        }
    }
    
    private static ReportMeasurementDetails _buildMeasurementDetails(
        IReadOnlyList<Recording> sampleRecordings,
        IReadOnlyList<Recording> allRecordings)
    {
        // Measurement details come from the first sample recording. If there are no sample
        // recordings, the first calibration recording is used instead.
        var firstSample = sampleRecordings.FirstOrDefault() ?? allRecordings.FirstOrDefault();

        // A non-blank electrolyte name wins. Otherwise the description of the electrolyte type is
        // shown, and "N/A" when there is no recording at all.
        var electrolyte = firstSample == null
            ? NotAvailable
            : string.IsNullOrWhiteSpace(firstSample.ElectrolyteName)
                ? firstSample.ElectrolyteType.GetDescription()
                : firstSample.ElectrolyteName;

        // Device type "NPS" is shown as "Pulsoid". Any other value is shown as is, and "N/A" when
        // there is no recording or no device type.
        string instrument = $"{(firstSample?.DeviceType == "NPS" ? "Pulsoid" : firstSample?.DeviceType ?? NotAvailable)}";
        // Collects chip IDs from all recordings, skipping blank ones. Distinct keeps first-seen
        // order, so repeated IDs appear once, joined by ", ".
        var chipIds = allRecordings.Select(r => r.NanoporeId)
            .Where(id => !string.IsNullOrWhiteSpace(id))
            .Distinct()
            .ToList();

        // Dates are compared at day level, so recordings made on the same day show one date.
        // Recordings without a timestamp are ignored.
        var recordingDates = allRecordings
            .Where(r => r.RecordingTimestamp.HasValue)
            .Select(r => r.RecordingTimestamp!.Value.ToString("yyyy-MM-dd", _inv))
            .Distinct()
            .ToList();

        // InstrumentSoftware is always "N/A" here. The chip label falls back to an empty device
        // type when no recording exists.
        return new ReportMeasurementDetails
        {
            Electrolyte = electrolyte,
            Instrument = instrument,
            ChipIdLabel = $"{DeviceTypeService.GetChipOrNanoporeLabel(firstSample?.DeviceType ?? string.Empty)} ID",
            ChipId = chipIds.Count > 0 ? string.Join(", ", chipIds) : NotAvailable,
            InstrumentSoftware = NotAvailable,
            RecordingDate = recordingDates.Count > 0 ? string.Join(", ", recordingDates) : NotAvailable,
        };
    }

    /// <summary>
    /// Builds the analysis-details section. Zeta fields and raw-concentration fields follow the
    /// same calibration-type rules as _buildSampleStatistics.
    /// </summary>
    private static ReportAnalysisDetails _buildAnalysisDetails(
        CalibratedMeasurement calibratedMeasurement,
        Measurement calibrationMeasurement,
        IReadOnlyList<Recording> calibrationRecordings,
        string analysisSoftware)
    {
        bool isParticle = calibratedMeasurement.CalibrationType == CalibrationType.SizeAndZeta;
        bool isRaw = calibratedMeasurement.CalibrationType == CalibrationType.SizeAndConcentration;

        // Calibration particle diameter, concentration and dilution come only from the first
        // calibration recording. Later calibration recordings are not consulted.
        var firstCalibrationRecording = calibrationRecordings.FirstOrDefault();

        string calibrationParticleDiameter = firstCalibrationRecording == null
            ? NotAvailable
            : _format(firstCalibrationRecording.CalibrationParticleDiameter_nm,
                StatisticFormat.ParticleDiameter_nm);

        // Concentration and dilution have three outcomes. They hold the value for
        // SizeAndConcentration with a calibration recording, "N/A" for that type without one, and
        // null for any other type.
        return new ReportAnalysisDetails
        {
            CalibrationParticleDiameter = calibrationParticleDiameter,
            AnalysisSoftware = analysisSoftware,
            NanoporeZeta = isParticle
                ? _format(calibrationMeasurement.NanoporeZeta_mV, StatisticFormat.ChipZeta_mV)
                : null,
            CalibrationParticleZeta = isParticle
                ? _format(calibrationMeasurement.CalibrationParticleZetaMean_mV,
                    StatisticFormat.CalibrationParticleZeta_mV)
                : null,
            CalibrationParticleConcentration = isRaw && firstCalibrationRecording != null
                ? _formatConcentration(firstCalibrationRecording.CalibrationRawConcentration_pPerMl)
                : isRaw
                    ? NotAvailable
                    : null,
            CalibrationParticleDilution = isRaw && firstCalibrationRecording != null
                ? _format(firstCalibrationRecording.DilutionFactor, StatisticFormat.DilutionFactor)
                : isRaw
                    ? NotAvailable
                    : null,
        };
    }

    /// <summary>
    /// Runs the data-quality service's soft checks, which append failures to the three lists. It
    /// returns their messages as one string.
    /// </summary>
    private string _buildWarnings(
        CalibrationType calibrationType,
        List<Recording> sampleRecordings,
        List<Recording> calibrationRecordings)
    {
        var recordingResults =
            new List<FailedRecordingDataQualityCheckResult>();
        var recordingGroupResults = 
            new List<FailedRecordingGroupDataQualitycheckResult>();
        var recordingGroupPairResults =
            new List<WellaRia.Entities.Measurements.Calibration.Validation.FailedRecordingGroupPairDataQualityCheckResult>();

        // One try covers all the checks. An exception partway through keeps the results already
        // appended, skips the remaining checks and still yields a message string.
        try
        {
            foreach (var recording in sampleRecordings.Concat(calibrationRecordings))
            {
                // Each recording is checked on its own, sample recordings first and then
                // calibration recordings, all adding to one result list.
                _dataQualityService.CheckRecordingSoftConditions(calibrationType, recording, recordingResults);
            }

            // Group checks run separately for the calibration group and the sample group, and each
            // is skipped when its group is empty.
            if (calibrationRecordings.Count > 0)
            {
                _dataQualityService.CheckRecordingGroupSoftConditions(calibrationType, calibrationRecordings,
                    recordingGroupResults);
            }

            if (sampleRecordings.Count > 0)
            {
                _dataQualityService.CheckRecordingGroupSoftConditions(calibrationType, sampleRecordings,
                    recordingGroupResults);
            }

            // The pair check needs both groups, so it runs only when neither is empty.
            if (calibrationRecordings.Count > 0 && sampleRecordings.Count > 0)
            {
                _dataQualityService.CheckRecordingGroupPairSoftConditions(calibrationType, calibrationRecordings,
                    sampleRecordings, recordingGroupPairResults);
            }
        }
        catch
        {
            // Ignore validation exceptions
        }

        // Distinct removes repeats: the same message raised by two recordings appears once, in the
        // order first seen.
        var messages = recordingResults.Select(r => r.FailMessage)
            .Concat(recordingGroupResults.Select(r => r.FailMessage))
            .Concat(recordingGroupPairResults.Select(r => r.FailMessage))
            .Distinct();

        // With no failed checks, the result is an empty string rather than null.
        return string.Join(", ", messages);
    }
    
    /// <summary>
    /// Produces labels like "Sample A 100 mV 500 Pa": the sample name truncated to
    /// SampleNameMaxLength, then the display bias and pressure with invariant formatting.
    /// </summary>
    private static string _formatRecordingName(Recording recording)
    {
        var sampleName = _truncate(recording.SampleName, SampleNameMaxLength);
        var displayBias = recording.GetDisplayBias_mV().ToString(_inv);
        var pressure_Pa = recording.GetDisplayPressure_Pa().ToString(_inv);

        return $"{sampleName} {displayBias} mV {pressure_Pa} Pa";
    }
    
    #endregion

    #region Formatting Helpers


    /// <summary>
    /// NaN and both infinities become "N/A". Finite values use the given numeric format string with
    /// the invariant culture.
    /// </summary>
    private static string _format(double value, string statisticFormat) =>
        double.IsFinite(value) ? value.ToString(statisticFormat, _inv) : NotAvailable;

    /// <summary>
    /// A null value becomes "N/A". Otherwise it defers to the non-nullable overload, so non-finite
    /// values are handled there too.
    /// </summary>
    private static string _format(double? value, string statisticFormat) =>
        value is null ? NotAvailable : _format(value.Value, statisticFormat);

    /// <summary>
    /// Applies the same null and non-finite rules but always uses the concentration format.
    /// </summary>
    private static string _formatConcentration(double? value) =>
        value is null || !double.IsFinite(value.Value)
            ? NotAvailable
            : value.Value.ToString(StatisticFormat.Concentration_pPerMl, _inv);

    /// <summary>
    /// Turns any exception from the accessor into "N/A", so one failing statistic never aborts a
    /// row.
    /// </summary>
    private static string _tryGetStat(Func<string> statAccessor)
    {
        try
        {
            return statAccessor();
        }
        catch
        {
            return NotAvailable;
        }
    }

    /// <summary>
    /// A null name becomes an empty string. Names of at most maxLength characters are returned
    /// unchanged.
    /// </summary>
    private static string _truncate(string? value, int maxLength)
    {
        if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
            return value ?? string.Empty;

        // A 30-character name with maxLength 24 keeps its first 23 characters plus "…", 24 in
        // total. Math.Max keeps a maxLength of 0 from producing a negative range.
        return value[..Math.Max(0, maxLength - 1)] + "…";
    }

    #endregion
    
}
