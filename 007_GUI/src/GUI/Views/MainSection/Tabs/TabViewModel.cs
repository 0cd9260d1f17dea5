/*
 * Represents one tab. Its text follows the widget context's title, its summary lines follow the
 * tab context, and it offers close and select commands that act on the tab service through the
 * tab's handle. The constructor subscribes to both contexts. Dispose removes both subscriptions
 * and disposes the widget view model it was given.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;
using ReactiveUI;
using GUI.Services;
using GUI.ViewModels.DialogWindows;
using Application.Services.Actions.ProjectActions;
using System.ComponentModel;
using WellaRia.Services.ProjectItem;
using IdsInfrastructure.Services.Tabs;

// ReSharper disable CommentTypo

namespace GUI.ViewModels.MainSection;

public class TabViewModel : ITabViewModel
{
    private ITabService _tabService;

    private TabHandle _tabHandle;

    private ITabContext _tabContext;

    public string TabText { get; private set; }

    public IImage TabIcon { get; }
    
    public IEnumerable<string> TabSummaryItems { get; private set; }
    
    public IWidgetViewModel WidgetViewModel { get; }

    public IButtonViewModel CloseTabButton { get; }
    
    public System.Windows.Input.ICommand SelectTabCommand { get; }

    public TabViewModel(
        ITabService tabHandleService,
        IWidgetViewModel widgetViewModel,
        ITabContext tabContext,
        TabHandle tabHandle,
        IButtonViewModelFactory buttonViewModelFactory,
        IImage tabIcon)
    {
        _tabService = tabHandleService;
        WidgetViewModel = widgetViewModel;
        WidgetViewModel.WidgetContext.WidgetContextUpdated += _onWidgetContextUpdated;
        // The initial values are read once here; later changes arrive only through the two update
        // handlers.
        TabText = WidgetViewModel.WidgetContext.WidgetTitle;
        _tabContext = tabContext;
        _tabContext.TabContextUpdated += _onTabContextUpdated;
        TabSummaryItems = tabContext.TabSummaryItems;
        // The close button shows the "×" character as its label.
        CloseTabButton = buttonViewModelFactory.CreateTextButton(
            ReactiveCommand.Create(_onCloseTab), 
            "×");
        // The lambda uses the tabHandle parameter and ignores the command parameter; running it
        // makes this tab the service's current tab.
        SelectTabCommand = ReactiveCommand.Create<TabHandle?>(() => _tabService.CurrentTab = tabHandle);
        _tabHandle = tabHandle;
        TabIcon = tabIcon;
    }
    
    private void _onCloseTab()
    {
        // This only asks the service to remove the tab; it does not call this view model's
        // Dispose.
        _tabService.RemoveTab(_tabHandle);
    }
    
    private void _onWidgetContextUpdated(object? sender, EventArgs e)
    {
        TabText = WidgetViewModel.WidgetContext.WidgetTitle;
        // Notified by hand because TabText has a private setter that raises nothing itself.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TabText)));
    }
    
    private void _onTabContextUpdated(object? sender, EventArgs e)
    {
        TabSummaryItems = _tabContext.TabSummaryItems;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TabSummaryItems)));
    }
    
    public event PropertyChangedEventHandler? PropertyChanged;

    public void Dispose()
    {
        WidgetViewModel.WidgetContext.WidgetContextUpdated -= _onWidgetContextUpdated;
        _tabContext.TabContextUpdated -= _onTabContextUpdated;
        // The widget view model passed in is disposed together with this tab.
        WidgetViewModel.Dispose();
    }
}
