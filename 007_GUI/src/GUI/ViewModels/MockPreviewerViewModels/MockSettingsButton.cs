/*
 * A sidebar item titled Settings that swaps its icon with its selection. Assigning true loads
 * PinkSettingsIcon, and assigning false reloads SettingsIcon. PropertyChanged fires for Icon first
 * and then for IsSelected, so views rebind the image and the selection together.
 */
using System;
using System.ComponentModel;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockSettingsButton : ISidebarMenuItem
{
    private bool _isSelected;
    public event PropertyChangedEventHandler? PropertyChanged;
    public bool IsSelected
    {
        get => _isSelected;
        // Nothing is compared first. Assigning the current value again still opens a fresh Bitmap
        // and raises both events.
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
    /// <summary>
    /// The initial icon is the unselected one, which agrees with _isSelected starting false.
    /// </summary>
    public IImage? Icon { get; set; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/SettingsIcon.png")));

    private void _onSelected()
    {
        Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/PinkSettingsIcon.png")));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)));
    }

    private void _onDeselected()
    {
        Icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/SettingsIcon.png")));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon)));
    }
}
