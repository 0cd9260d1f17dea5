/*
 * A button model for IButtonViewModel whose values are fixed once it is built. The parameterless
 * constructor makes an enabled, visible Edit button with a tooltip and an icon from the GUI
 * assembly's avares assets. The other constructor takes each value from its caller. Both give a
 * command that runs an empty action, and every property is get-only, so nothing changes after
 * construction.
 */
using System.Windows.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using ReactiveUI;
using System;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockButtonViewModel : IButtonViewModel
{
    public MockButtonViewModel()
    {
        ToolTip = "This is a mock button";
        Text = "Edit";
        Image = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/EditIcon.png")));
        Command = ReactiveCommand.Create(() => {  });
        IsEnabled = true;
        IsVisible = true;
    }
    
    /// <summary>
    /// Every parameter is optional, but a call with no arguments binds to the parameterless
    /// constructor above. C# prefers the overload that needs no default values filled in.
    /// </summary>
    public MockButtonViewModel(string? toolTip = null, string? text = null,
        IImage? image = null, bool isEnabled = true, bool isVisible = true)
    {
        ToolTip = toolTip;
        Text = text;
        Image = image;
        Command = ReactiveCommand.Create(() => {  });
        IsEnabled = isEnabled;
        IsVisible = isVisible;
    }
    
    public ICommand Command { get; }
    public IImage? Image { get; }
    public string? Text { get; }
    public string? ToolTip { get; }
    public bool IsEnabled { get; }
    public bool IsVisible { get; }
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
}
