/*
 * Two-way toggle between sample and calibration: each side has a label and a click command,
 * IsSampleSelected shows which side is active, and IsEnabled can lock it.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace GUI.ViewModels
{
    public interface ISliderButtonViewModel : INotifyPropertyChanged
    {
        public string SampleButtonText { get; }
        public string CalibrationButtonText { get; }
        public ICommand SampleButtonClick { get; }
        public ICommand CalibrationButtonClick { get; }
        public bool IsSampleSelected { get; }
        public bool IsEnabled { get; }
    }
}
