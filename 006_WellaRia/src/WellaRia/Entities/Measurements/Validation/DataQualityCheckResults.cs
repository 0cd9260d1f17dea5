/*
 * Holds the outcome of the data quality checks as six lists of failures, split by scope (single
 * recording, recording group, pair of groups) and by severity (soft or hard). Update swaps in all
 * six lists and Reset empties all six, each raising ResultsUpdated once afterwards, so a listener
 * sees a consistent set. The event carries no data; listeners read the lists back through the
 * properties. Every list starts as an empty array, so readers see no failures before the first
 * Update.
 */
using System;
using System.Collections.Generic;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements.Validation;

public class DataQualityCheckResults : IDataQualityCheckResultsGetter
{
    public IReadOnlyList<FailedRecordingDataQualityCheckResult> FailedRecordingSoftConditionResults { get; private set; } = Array.Empty<FailedRecordingDataQualityCheckResult>();
    public IReadOnlyList<FailedRecordingDataQualityCheckResult> FailedRecordingHardConditionResults { get; private set; } = Array.Empty<FailedRecordingDataQualityCheckResult>();
    public IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> FailedRecordingGroupSoftConditionChecks { get; private set; } = Array.Empty<FailedRecordingGroupDataQualitycheckResult>();
    public IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> FailedRecordingGroupHardConditionChecks { get; private set; } = Array.Empty<FailedRecordingGroupDataQualitycheckResult>();
    public IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> FailedRecordingGroupPairHardConditionChecks { get; private set; } = Array.Empty<FailedRecordingGroupPairDataQualityCheckResult>();
    public IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> FailedRecordingGroupPairSoftConditionChecks { get; private set; } = Array.Empty<FailedRecordingGroupPairDataQualityCheckResult>();
    public event EventHandler? ResultsUpdated;
    
    /// <summary>
    /// The lists are stored by reference, not copied. Mind the argument order: for recordings and
    /// groups the soft list comes before the hard one, but for group pairs hard comes first.
    /// </summary>
    public void Update(IReadOnlyList<FailedRecordingDataQualityCheckResult> failedRecordingSoftConditionResults, IReadOnlyList<FailedRecordingDataQualityCheckResult> failedRecordingHardConditionResults, IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> failedRecordingGroupSoftConditionChecks, IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> failedRecordingGroupHardConditionChecks, IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> failedRecordingGroupPairHardConditionChecks, IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> failedRecordingGroupPairSoftConditionChecks)
    {
        FailedRecordingSoftConditionResults = failedRecordingSoftConditionResults;
        FailedRecordingHardConditionResults = failedRecordingHardConditionResults;
        FailedRecordingGroupSoftConditionChecks = failedRecordingGroupSoftConditionChecks;
        FailedRecordingGroupHardConditionChecks = failedRecordingGroupHardConditionChecks;
        FailedRecordingGroupPairHardConditionChecks = failedRecordingGroupPairHardConditionChecks;
        FailedRecordingGroupPairSoftConditionChecks = failedRecordingGroupPairSoftConditionChecks;

        // Raised only after all six properties are assigned, so a handler never observes a mix of
        // old and new results.
        ResultsUpdated?.Invoke(this, EventArgs.Empty);
    }

    public void Reset()
    {
        // Replaces rather than clears the lists, so lists handed in through Update are left
        // untouched.
        FailedRecordingSoftConditionResults = Array.Empty<FailedRecordingDataQualityCheckResult>();
        FailedRecordingHardConditionResults = Array.Empty<FailedRecordingDataQualityCheckResult>();
        FailedRecordingGroupSoftConditionChecks = Array.Empty<FailedRecordingGroupDataQualitycheckResult>();
        FailedRecordingGroupHardConditionChecks = Array.Empty<FailedRecordingGroupDataQualitycheckResult>();
        FailedRecordingGroupPairHardConditionChecks = Array.Empty<FailedRecordingGroupPairDataQualityCheckResult>();
        FailedRecordingGroupPairSoftConditionChecks = Array.Empty<FailedRecordingGroupPairDataQualityCheckResult>();
        
        ResultsUpdated?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// Names one recording that failed a check, by handle, with its failure message.
/// </summary>
public class FailedRecordingDataQualityCheckResult
{
    public FailedRecordingDataQualityCheckResult(ProjectItemHandle recordingHandle, string failMessage)
    {
        RecordingHandle = recordingHandle;
        FailMessage = failMessage;
    }

    public ProjectItemHandle RecordingHandle { get; }
    public string FailMessage { get; }
}

/// <summary>
/// A failure that concerns a whole group rather than one recording; RecordingType identifies the
/// group by the type of its recordings.
/// </summary>
public class FailedRecordingGroupDataQualitycheckResult
{
    public FailedRecordingGroupDataQualitycheckResult(string failMessage, RecordingType recordingType)
    {
        FailMessage = failMessage;
        RecordingType = recordingType;
    }

    public string FailMessage { get; }
    public RecordingType RecordingType { get; }
}
