/*
 * Backs a two-button switch between the Sample and Calibration recording types without keeping a
 * selection of its own. The current type is read through the supplied getter and written through
 * the supplied setter, so their owner remains the only source of the value. Both commands go
 * through SetRecordingType, which writes the new type and then raises PropertyChanged for
 * IsSampleSelected.
 */
using System.Windows.Input;
using ReactiveUI;
using WellaRia.DomainEvents.Recordings;
using System;
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows
{
    public class RecordingTypeSliderButtonViewModel : ISliderButtonViewModel, INotifyPropertyChanged
    {
        private readonly Func<RecordingType> _getRecordingType;
        private readonly Action<RecordingType> _setRecordingType;

        public RecordingTypeSliderButtonViewModel(Func<RecordingType> getRecordingType, Action<RecordingType> setRecordingType)
        {
            _getRecordingType = getRecordingType;
            _setRecordingType = setRecordingType;

            SampleButtonClick = ReactiveCommand.Create(() => SetRecordingType(RecordingType.Sample));
            CalibrationButtonClick = ReactiveCommand.Create(() => SetRecordingType(RecordingType.Calibration));
        }

        public string SampleButtonText => "Sample";
        public string CalibrationButtonText => "Calibration";

        public ICommand SampleButtonClick { get; }
        public ICommand CalibrationButtonClick { get; }

        /// <summary>
        /// Evaluated on every read, so bindings refresh only when PropertyChanged is raised;
        /// Calibration, like any type other than Sample, reads as false.
        /// </summary>
        public bool IsSampleSelected => _getRecordingType() == RecordingType.Sample;

        public bool IsEnabled => true;


        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Notifies that the selection state has changed (called after recording type is loaded).
        /// </summary>
        public void NotifySelectionChanged()
        {
            // Public so the owner can refresh the buttons after changing the type outside these
            // commands.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSampleSelected)));
        }

        private void SetRecordingType(RecordingType recordingType)
        {
            // Pressing the already-active button returns here, so no redundant write or
            // notification happens.
            if (_getRecordingType() == recordingType)
                return;

            _setRecordingType(recordingType);
            NotifySelectionChanged();
        }
    }
}
