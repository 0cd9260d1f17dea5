/*
 * Asks the user whether imported recordings should go into the most recently open plot that can
 * show recordings, into a new plot, or nowhere. The public method moves the whole question onto
 * the UI thread, and if no such plot is open it answers NewPlot without showing anything.
 * Otherwise it names the plot by its tab text and shows a modal dialog over the main window. After
 * the dialog closes, it reads the choice from the dialog's view model rather than from the dialog
 * result. Close ends an open dialog early.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Services.Tabs;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace GUI.Services.UserInputPrompts;

public class UserChooseImportPlotPrompt : IUserChooseImportPlotPrompt, IDialogWindowPrompt
{
    private readonly IDialogWindowViewModelFactory _windowViewModelFactory;
    private readonly MainWindowContainerService _mainWindowContainerService;
    private readonly ITabDisplayService _tabDisplayService;
    private readonly IRecentGraphTabs _recentGraphTabs;
    private readonly ILogger<UserChooseImportPlotPrompt> _logger;
    
    /// <summary>
    /// Set only while the dialog is showing; it blocks a second prompt and is the window that Close
    /// acts on.
    /// </summary>
    private ImportPlotDialogWindow? _dialogWindow;

    public UserChooseImportPlotPrompt(
        IDialogWindowViewModelFactory windowViewModelFactory, 
        MainWindowContainerService mainWindowContainerService, 
        ITabDisplayService tabDisplayService, 
        IRecentGraphTabs recentGraphTabs, 
        ILogger<UserChooseImportPlotPrompt> logger
    )
    {
        _windowViewModelFactory = windowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
        _tabDisplayService = tabDisplayService;
        _recentGraphTabs = recentGraphTabs;
        _logger = logger;
    }


    public async Task<ImportPlotChoice> PromptUserForImportPlotAsync()
    {
        if (_dialogWindow != null)
            throw new InvalidOperationException(
                "Cannot ask about the plot for an import while the same prompt is already open.");
        
        // The guard above runs on the calling thread, while everything that touches the window and
        // the recent-tab state runs inside this UI-thread call.
        return await Dispatcher.UIThread.InvokeAsync(AskOnUiThreadAsync);
    }

    private async Task<ImportPlotChoice> AskOnUiThreadAsync()
    {
        // The plot to offer is simply the most recently open one.
        if (_recentGraphTabs.MostRecentOpenRecordingPlot is not { } plotTab)
        {
            _logger.LogInformation(
                "No plot that can show recordings is open; the imported recordings get a new plot.");
            return ImportPlotChoice.NewPlot;
        }

        string plotName = _tabDisplayService.GetTabViewModel(plotTab).TabText;
        ImportPlotDialogWindowViewModel windowViewModel =
            _windowViewModelFactory.CreateImportPlotDialogWindowViewModel(this, plotName);

        try
        {
            _dialogWindow = new ImportPlotDialogWindow
            {
                DataContext = windowViewModel
            };
            await _dialogWindow.ShowDialog(_mainWindowContainerService.MainWindowInstance);
        }
        finally
        {
            // Cleared in finally so that the next prompt can open even if showing the dialog
            // throws; Close may already have cleared it.
            _dialogWindow = null;
        }

        // Any Choice other than NewPlot or AddToPlot maps to Cancelled, and AddToPlot carries the
        // same tab whose name was offered in the dialog.
        ImportPlotChoice choice = windowViewModel.Choice switch
        {
            ImportPlotChoiceKind.NewPlot => ImportPlotChoice.NewPlot,
            ImportPlotChoiceKind.AddToPlot => ImportPlotChoice.AddToPlot(plotTab),
            _ => ImportPlotChoice.Cancelled
        };
        
        _logger.LogInformation("User's choice of plot for the import, with \"{PlotName}\" open: {Choice}",
            plotName, choice.Kind);
        return choice;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}
