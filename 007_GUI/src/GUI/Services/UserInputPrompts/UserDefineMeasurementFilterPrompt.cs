using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Services.PredicateClauses;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to set new measurement filters with a dialog window.
/// </summary>
public class UserDefineMeasurementFilterPrompt : IUserDefineFilterPrompt, IDialogWindowPrompt
{
    /// <summary>
    /// Non-null only while a dialog is showing, and is the only reference Close acts on.
    /// </summary>
    private MainWindowContainerService _mainWindowContainerService;
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private IPredicateClauseViewModelFactory _filterClauseViewModelFactory;
    private SetRecordingFilterDialogWindow? _dialogWindow;
    public UserDefineMeasurementFilterPrompt(MainWindowContainerService mainWindowContainerService,
                                             IDialogWindowViewModelFactory dialogWindowViewModelFactory,
                                             IPredicateClauseViewModelFactory predicateClauseViewModelFactory)
    {
        _mainWindowContainerService = mainWindowContainerService;
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _filterClauseViewModelFactory = predicateClauseViewModelFactory;
    }

    /// <summary>
    /// Prompts the user to set new measurement filters.
    /// </summary>
    /// <param name="filterConfiguration">The existing filter configuration to edit. Must not be null.</param>
    /// <param name="properties">The list of properties that can be used in filter predicates. Must not be
    /// null.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the updated user-defined
    /// filter configuration if the user saves changes, or null if the user cancels the operation.</returns>
    public async Task<IUserDefinedFilterConfiguration?> PromptUserAsync(IUserDefinedFilterConfiguration filterConfiguration, List<PredicateProperty> properties)
    {
        // Only one dialog per prompt instance: a second call while one is showing throws rather
        // than replacing the window Close would act on.
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot prompt user for measurement filter while another prompt is open.");
        }

        // The view model receives this prompt so it can end the dialog through Close with the
        // user's choice.
        ISetFilterDialogWindowViewModel windowViewModel = _dialogWindowViewModelFactory.CreateFilterDialogWindowViewModel(properties, this, _filterClauseViewModelFactory, filterConfiguration);

        // The window must be created and shown on the Avalonia UI thread; the awaited task
        // completes only when the window closes.
        bool? dialogCancelled = await Dispatcher.UIThread.InvokeAsync(() =>
        {

            _dialogWindow = new SetRecordingFilterDialogWindow
            {
                DataContext = windowViewModel
            };

            return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
        });

        // Cleared so the next prompt can open; Close may already have cleared it.
        _dialogWindow = null;

        // Only an explicit false counts as saved; true and null (window closed without a result)
        // both mean cancelled.
        if (dialogCancelled != false)
        {
            return null;
        }

        // The caller's own configuration instance is returned, so the caller gets whatever the
        // dialog changed on it.
        return filterConfiguration;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}
