/*
 * Shows a modal dialog over the main window where the user edits measurement subset clauses and a
 * name, returning the edited configuration or null on cancel. PromptUserAsync builds the
 * configuration from the existing clauses and passes it, every predicate property and itself to
 * the view model factory, so the dialog's view model can end the dialog through Close.
 * _dialogWindow is set only while a dialog is shown, which allows one prompt at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Application.Services.Predicate;
using Avalonia.Threading;
using GUI.Services.PredicateClauses;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to set new measurement subset filters with a dialog window.
/// </summary>
public class UserDefineMeasurementSubsetPrompt : IUserDefineMeasurementSubsetPrompt, IDialogWindowPrompt
{
    private MainWindowContainerService _mainWindowContainerService;
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private IPredicateClauseViewModelFactory _filterClauseViewModelFactory;
    /// <summary>
    /// Non-null from the window's creation on the UI thread until it closes; a second
    /// PromptUserAsync call during that time throws.
    /// </summary>
    private SetCalibratedMeasurementSubsetDialogWindow? _dialogWindow;
    public UserDefineMeasurementSubsetPrompt(MainWindowContainerService mainWindowContainerService,
                                                 IDialogWindowViewModelFactory dialogWindowViewModelFactory,
                                                 IPredicateClauseViewModelFactory predicateClauseViewModelFactory)
    {
        _mainWindowContainerService = mainWindowContainerService;
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _filterClauseViewModelFactory = predicateClauseViewModelFactory;
    }

    /// <summary>
    /// Prompts the user to set new measurement subset filters
    /// </summary>
    /// <returns>The measurement subset configuration the user set with the prompt, or null if cancelled</returns>
    public async Task<IUserDefinedMeasurementSubsetConfiguration?> PromptUserAsync(
     List<IUserDefinedClause> existingClauses,
     string name = "")
    {
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot prompt user for subset filters while another prompt is open.");
        }

        // Each existing clause is cast to MeasurementSubsetClause, so a clause of any other type
        // throws InvalidCastException before any dialog opens.
        var windowConfig = new UserDefinedMeasurementSubsetConfiguration(

        [.. existingClauses.Select(clause => (MeasurementSubsetClause)clause)],
            name
        );

        List<PredicateProperty> properties = PredicatePropertyItemListFactory.CreateAllProperties();

        ISetCalibratedMeasurementSubsetDialogWindowViewModel windowViewModel = _dialogWindowViewModelFactory.CreateSubsetDialogWindowViewModel(properties, this, _filterClauseViewModelFactory, windowConfig);

        bool? dialogCancelled = await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _dialogWindow = new SetCalibratedMeasurementSubsetDialogWindow
            {
                DataContext = windowViewModel
            };

            // The argument passed to Close becomes this dialog result.
            return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
        });

        _dialogWindow = null;

        // Only an explicit false counts as confirmed; true, or null when the window closes without
        // a result, returns null.
        if (dialogCancelled != false)
        {
            return null;
        }

        // This is the same instance the view model received, so any changes made through it are
        // visible here.
        return windowConfig;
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
