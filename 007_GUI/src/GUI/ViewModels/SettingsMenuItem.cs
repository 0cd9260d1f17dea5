/*
 * Sidebar menu entry for settings. It starts unselected with the plain icon. Each time its
 * selection flag is set, it loads the highlighted or plain bitmap from the assets and raises
 * notifications for Icon and then IsSelected.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;
using System.ComponentModel;

namespace GUI.ViewModels
{
    public class SettingsMenuItem : ISidebarMenuItem
    {
        private bool _isSelected;

        private void _onSelected()
        {
            Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/PinkSettingsIcon.png")));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)!));
        }

        private void _onDeselected()
        {
            Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/SettingsIcon.png")));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)!));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool IsSelected
        {
            get => _isSelected;
            // Nothing here sets IsSelected at creation, so the plain icon from the initializer
            // stays until the sidebar first assigns a selection.
            set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    _onSelected();
                }
                else
                {
                    _onDeselected();
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public string Title { get; set; } = "Settings";

        public IImage Icon { get; set; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/SettingsIcon.png")));
    }
}
