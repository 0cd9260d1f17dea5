/*
 * Backs a dialog for editing a filter built from predicate clauses. Adding and removing clauses
 * only changes the injected filter configuration. Its ConfigurationChanged event rebuilds every
 * clause view model from the configuration's current clauses, so the shown list follows the
 * configuration's own events. The Confirm and Cancel buttons come from the button factory, and
 * Confirm is given the configuration and the prompt.
 */
using System.Collections.Generic;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using GUI.Services.PredicateClauses;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels.Filters;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class SetFilterDialogWindowViewModel : ISetFilterDialogWindowViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public IButtonViewModel AddClauseButtonViewModel { get; }
    public ICommand RemoveClauseCommand { get; }

    /// <summary>
    /// Set by the constructor's first rebuild, hence the null-forgiving default.
    /// </summary>
    public ObservableCollection<IUserDefinedPredicateClauseViewModel> StagedExpressionFields { get; private set; } = null!;

    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    private IUserDefinedFilterConfiguration _filterConfig;
    private IPredicateClauseViewModelFactory _predicateClauseViewModelFactory;
    private List<PredicateProperty> _projectItemProperties;

    private void _addClause()
    {
        _filterConfig.AddClause();
    }

    private void _removeClause(UserDefinedPredicateClauseViewModel clause)
    {
        // Passes the view model's clause back to the configuration. The shown list changes only if
        // the configuration then raises ConfigurationChanged.
        _filterConfig.RemoveClause(clause.Clause);
    }

    private void _reconstructViewModels()
    {
        // A new collection per change means the view rebinds on the StagedExpressionFields notice
        // rather than seeing item-level changes.
        StagedExpressionFields = new(_filterConfig.SelectedPredicateClauses.Select(clause =>
            _predicateClauseViewModelFactory.CreateClauseViewModel(clause, _projectItemProperties)).ToList());

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StagedExpressionFields)));
    }

    public SetFilterDialogWindowViewModel(List<PredicateProperty> projectItemProperties, IButtonViewModelFactory buttonViewModelFactory,
        IDialogWindowPrompt dialogWindowPrompt, IPredicateClauseViewModelFactory predicateClauseViewModelFactory,
        IUserDefinedFilterConfiguration filterConfig)
    {
        // The factory and the properties are stored before the first rebuild, which uses both.
        _predicateClauseViewModelFactory = predicateClauseViewModelFactory;
        _projectItemProperties = projectItemProperties;
        _filterConfig = filterConfig;

        _filterConfig.ConfigurationChanged += (s, e) =>
        {
            _reconstructViewModels();
        };

        // Initial build, since the subscription above covers only later changes.
        _reconstructViewModels();

        RemoveClauseCommand = ReactiveCommand.Create<UserDefinedPredicateClauseViewModel>(_removeClause);
        AddClauseButtonViewModel = buttonViewModelFactory.CreateTextButton(ReactiveCommand.Create(_addClause), "Add Clause");

        ConfirmButtonViewModel = buttonViewModelFactory.CreateDialogWindowConfirmButton(filterConfig, dialogWindowPrompt, "Confirm");
        CancelButtonViewModel = buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
    }
}
