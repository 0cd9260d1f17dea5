using System;
using System.Collections.Generic;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace WellaRia.Entities.Measurements.Validation;

/// <summary>
/// Read access to the failed form validations of a calibration configuration.
/// </summary>
public interface IFormValidityResultsGetter
{
    IReadOnlyList<FailedFormValidationResult> FailedFormValidationResults { get; }
    /// <summary>
    /// Subscribe here to learn when the failure list should be read again.
    /// </summary>
    event EventHandler? ResultsUpdated;
}
