/*
 * A tab model with fixed text, an icon from DynamicPlotIcon.png, an empty summary list, a
 * MockGraphWidgetViewModel widget and a close button labelled ×. Dispose does nothing, and
 * PropertyChanged subscriptions are discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.MainSection;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockTabViewModel : ITabViewModel
{
    public string TabText { get; } = "Mock Tab";
    public IImage TabIcon { get; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/DynamicPlotIcon.png")));
    public IEnumerable<string> TabSummaryItems { get; private set; } = new List<string>();
    public IWidgetViewModel WidgetViewModel { get; } = new MockGraphWidgetViewModel();
    public IButtonViewModel CloseTabButton { get; } = new ButtonViewModel( ReactiveCommand.Create(() => {})  , null, "×", null);

    /// <summary>
    /// The getter creates a new ReactiveCommand on every read, so two reads never return the same
    /// command object.
    /// </summary>
    public ICommand SelectTabCommand
    {
        get
        {
            return ReactiveCommand.Create(() => {});    
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
    
    public void Dispose()
    {
    }
}
