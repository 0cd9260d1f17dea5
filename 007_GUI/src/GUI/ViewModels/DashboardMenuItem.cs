/*
 * Sidebar menu entry for the dashboard. Whenever its selection flag is set, it swaps its icon
 * between a highlighted bitmap and a plain bitmap loaded from the app assets. It then raises
 * PropertyChanged for Icon and then for IsSelected, so bound views redraw.
 */
using Avalonia.Media;
using System;
using System.ComponentModel;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace GUI.ViewModels
{
    public class DashboardMenuItem : ISidebarMenuItem
    {
        private bool _isSelected;

        /// <summary>
        /// The item starts selected. The Icon initializer first loads the plain bitmap, and then
        /// this setter call replaces it with the highlighted one before any listener can be
        /// attached.
        /// </summary>
        public DashboardMenuItem()
        {
            IsSelected = true;
        }

        private void _onSelected()
        {
            Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/PinkDashboardIcon.png")));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)!));
        }

        private void _onDeselected()
        {
            Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/DashboardIcon.png")));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)!));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool IsSelected
        {
            get => _isSelected;
            // There is no check against the old value, so every assignment reloads a bitmap and
            // raises both notifications, even when the value is unchanged.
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

        public string Title { get; set; } = "Dashboard";

        public IImage Icon { get; set; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/DashboardIcon.png")));
    }
}
