/*
 * Wraps one file path as a selectable option that starts out selected and exposes the path and its
 * file-name part. It raises a change notification only when the selection flag actually flips.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace GUI.ViewModels.DialogWindows
{
    public class ArchiveSelectionOption : INotifyPropertyChanged
    {
        private bool _isSelected;

        public ArchiveSelectionOption(string filePath)
        {
            _isSelected = true;
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public string FilePath { get; }
        public string FileName { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Returning early on an unchanged value means bindings never get a notification
                // when nothing changed.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
