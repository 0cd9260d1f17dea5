/*
 * Holds the current form validation failures in one list that Update refills and Reset empties,
 * raising ResultsUpdated after each.
 */
using System;
using System.Collections.Generic;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace WellaRia.Entities.Measurements.Validation;

public class FormValidityResults : IFormValidityResultsGetter
{
    /// <summary>
    /// The same list instance lives as long as this object, so a reference from
    /// FailedFormValidationResults shows later updates.
    /// </summary>
    private List<FailedFormValidationResult> _failedFormValidationResults = new();

    public IReadOnlyList<FailedFormValidationResult> FailedFormValidationResults
    {
        get => _failedFormValidationResults;
    }

    public event EventHandler? ResultsUpdated;
    
    public void Update(IEnumerable<FailedFormValidationResult> failedFormValidationResults)
    {
        _failedFormValidationResults.Clear();
        // Items are copied, not the collection.
        _failedFormValidationResults.AddRange(failedFormValidationResults);
        ResultsUpdated?.Invoke(this, new EventArgs());
    }

    public void Reset()
    {
        _failedFormValidationResults.Clear();
        ResultsUpdated?.Invoke(this, new EventArgs());
    }
}
