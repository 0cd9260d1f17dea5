/*
 * Defines the immutable data handed to the calibrated measurement PDF. A root report holds header
 * values, a calibration type, sample statistics, QC and blockade tables, filter rows, and
 * measurement and analysis details. Every member is init-only, and members marked required must be
 * set in the object initializer, so a report is complete once built and cannot change afterwards.
 * Most values arrive as preformatted strings rather than numbers.
 */
namespace WellaRia.Other.Reports;

// DTO for Cal Measurement PDF
public sealed class CalibratedMeasurementReport
{
    /// <summary>
    /// Shared "N/A" text; because values are plain strings, a missing statistic can be shown with
    /// this rather than with null.
    /// </summary>
    public const string NotAvailable = "N/A";

    // Header
    public required string HeaderTitle { get; init; }
    /// <summary>
    /// Kept as a DateTime, unlike the string fields, so it still needs formatting wherever it is
    /// displayed.
    /// </summary>
    public required DateTime GeneratedDate { get; init; }
    public required string TemplateVersion { get; init; }

    // Contextual switch
    public required CalibrationType CalibrationType { get; init; }

    // Left column
    public required ReportSampleStatistics SampleStatistics { get; init; }
    /// <summary>
    /// Headers of the QC table; each ReportQcRow's Values follows the same column order, one entry
    /// per header.
    /// </summary>
    public required IReadOnlyList<string> QualityControlColumnHeaders { get; init; }
    public required IReadOnlyList<ReportQcRow> QualityControl { get; init; }
    public required IReadOnlyList<ReportBlockadeStatisticsRow> BlockadeStatistics { get; init; }

    // Footer sections 
    public required IReadOnlyList<ReportFilterRow> Filters { get; init; }
    public required ReportMeasurementDetails MeasurementDetails { get; init; }
    public required ReportAnalysisDetails AnalysisDetails { get; init; }

    public required string Warnings { get; init; }
}

public sealed class ReportSampleStatistics
{
    /// <summary>
    /// A text form of the calibration type, separate from the enum on the report root.
    /// </summary>
    public required string CalibrationType { get; init; }
    public required string MeanParticleDiameter { get; init; }
    public required string MeanParticleDiameterSd { get; init; }
    public required string D10 { get; init; }
    public required string D50 { get; init; }
    public required string D90 { get; init; }
    public required string D90OverD10 { get; init; }
    public required string Span { get; init; }
    public required string PolydispersityPercent { get; init; }
    /// <summary>
    /// The zeta, percentile and concentration entries below are optional and may be left null,
    /// unlike the required ones above.
    /// </summary>
    public string? MeanParticleZeta { get; init; }
    public string? MeanParticleZetaSd { get; init; }
    public string? Z10 { get; init; }
    public string? Z50 { get; init; }
    public string? Z90 { get; init; }
    public string? Iqr { get; init; }
    public string? RawConcentration { get; init; }
}

public sealed class ReportQcRow
{
    public required string RecordingName { get; init; }
    public required string RecordingType { get; init; }
    public required bool HasFilter { get; init; }
    public required IReadOnlyList<string> Values { get; init; } // Value for each QC column
}

public sealed class ReportBlockadeStatisticsRow
{
    public required string RecordingName { get; init; }
    public required string MagnitudeMean { get; init; }
    public required string MagnitudeMode { get; init; }
    public required string DurationMean { get; init; }
    public required string DurationMode { get; init; }
    public required string FwhmMean { get; init; }
    public required string FwhmMode { get; init; }
}

public sealed class ReportFilterRow
{
    public required string ProjectItemName { get; init; }
    public required string Filter { get; init; }
    /// <summary>
    /// A raw integer, the only numeric field among the row types here.
    /// </summary>
    public required int FailCount { get; init; }
}

public sealed class ReportMeasurementDetails
{
    public required string Electrolyte { get; init; }
    public required string Instrument { get; init; }
    public required string ChipIdLabel { get; init; } // "Chip ID" or "Chip durability"
    public required string ChipId { get; init; }
    public required string InstrumentSoftware { get; init; }
    public required string RecordingDate { get; init; }
}

public sealed class ReportAnalysisDetails
{
    public required string CalibrationParticleDiameter { get; init; }
    public required string AnalysisSoftware { get; init; }
    /// <summary>
    /// Only the first two analysis details are required; the zeta, concentration and dilution
    /// values may be null.
    /// </summary>
    public string? NanoporeZeta { get; init; }
    public string? CalibrationParticleZeta { get; init; }
    public string? CalibrationParticleConcentration { get; init; }
    public string? CalibrationParticleDilution { get; init; }
}
