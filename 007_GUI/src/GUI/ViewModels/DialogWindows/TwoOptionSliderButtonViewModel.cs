/*
 * A two-choice toggle over a value it does not store itself. It reads and writes through the
 * supplied delegates and reports the first option as selected when the current value equals the
 * first value.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class TwoOptionSliderButtonViewModel<T> : ISliderButtonViewModel
{
    private readonly Func<T> _getValue;
    private readonly Action<T> _setValue;
    private readonly T _firstValue;

    public string SampleButtonText { get; }
    public string CalibrationButtonText { get; }
    public ICommand SampleButtonClick { get; }
    public ICommand CalibrationButtonClick { get; }

    public TwoOptionSliderButtonViewModel(Func<T> getValue, Action<T> setValue, T firstValue, T secondValue, string firstButtonText, string secondButtonText)
    {
        _getValue = getValue;
        _setValue = setValue;
        _firstValue = firstValue;

        SampleButtonText = firstButtonText;
        CalibrationButtonText = secondButtonText;
        SampleButtonClick = ReactiveCommand.Create(() => _select(firstValue));
        CalibrationButtonClick = ReactiveCommand.Create(() => _select(secondValue));
    }

    /// <summary>
    /// Uses the type's default equality comparer, so reference types without an Equals override
    /// compare by reference.
    /// </summary>
    public bool IsSampleSelected => EqualityComparer<T>.Default.Equals(_getValue(), _firstValue);
    public bool IsEnabled => true;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// _select never raises this, so whoever owns the value must call it after a change to refresh
    /// the view.
    /// </summary>
    public void NotifySelectionChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSampleSelected)));

    private void _select(T value)
    {
        // Choosing the value that is already current skips the setter.
        if (EqualityComparer<T>.Default.Equals(_getValue(), value))
        {
            return;
        }

        _setValue(value);
    }
}
