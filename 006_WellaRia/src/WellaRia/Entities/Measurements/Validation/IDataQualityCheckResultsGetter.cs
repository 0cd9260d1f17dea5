/*
 * Gives read-only views of the failed data-quality checks in six lists. They are split by what was
 * checked (one recording, a recording group, or a pair of recording groups) and by soft or hard
 * condition. A ResultsUpdated event lets a reader know when to read them again.
 */
using System;
using System.Collections.Generic;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace WellaRia.Entities.Measurements.Validation;

/// <summary>
/// Read access to the failed data-quality (hard and soft) conditions of a calibration configuration.
/// </summary>
public interface IDataQualityCheckResultsGetter
{
    IReadOnlyList<FailedRecordingDataQualityCheckResult> FailedRecordingSoftConditionResults { get; }
    IReadOnlyList<FailedRecordingDataQualityCheckResult> FailedRecordingHardConditionResults { get; }
    IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> FailedRecordingGroupSoftConditionChecks { get; }
    IReadOnlyList<FailedRecordingGroupDataQualitycheckResult> FailedRecordingGroupHardConditionChecks { get; }
    IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> FailedRecordingGroupPairHardConditionChecks { get; }
    IReadOnlyList<FailedRecordingGroupPairDataQualityCheckResult> FailedRecordingGroupPairSoftConditionChecks { get; }
    event EventHandler? ResultsUpdated;
}
