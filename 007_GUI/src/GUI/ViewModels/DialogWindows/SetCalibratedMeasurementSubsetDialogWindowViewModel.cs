/*
 * Backs a dialog for editing a named measurement subset built from predicate clauses. The subset
 * name and the clause list live in the injected configuration. Add and Remove only change that
 * configuration, and its ConfigurationChanged event triggers a full rebuild of the clause view
 * models from the configuration's current clauses. The Confirm and Cancel buttons come from the
 * button factory, and Confirm is given the configuration and the prompt.
 */
using System.Collections.Generic;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using GUI.Services.PredicateClauses;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels.Filters;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class SetCalibratedMeasurementSubsetDialogWindowViewModel : ISetCalibratedMeasurementSubsetDialogWindowViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;
    bool _isValid;

    public IButtonViewModel AddClauseButtonViewModel { get; }
    public ICommand RemoveClauseCommand { get; }

    /// <summary>
    /// Assigned by the first rebuild in the constructor, hence the null-forgiving default.
    /// </summary>
    public ObservableCollection<IUserDefinedPredicateClauseViewModel> StagedExpressionFields { get; private set; } = null!;

    [Required(ErrorMessage = "Subset Name is Required")]
    public string Name
    {
        // Name reads and writes the configuration's SubsetName directly, so edits change the
        // configuration object before Confirm is pressed.
        get => _windowConfig.SubsetName;
        set
        {
            _windowConfig.SubsetName = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
        }
    }

    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    private UserDefinedMeasurementSubsetConfiguration _windowConfig;
    private IPredicateClauseViewModelFactory _predicateClauseViewModelFactory;
    private List<PredicateProperty> _projectItemProperties;

    private void _addClause()
    {
        _windowConfig.AddClause();
    }

    private void _removeClause(UserDefinedPredicateClauseViewModel clause)
    {
        // A clause whose Clause is not a MeasurementSubsetClause makes this cast throw
        // InvalidCastException.
        _windowConfig.RemoveClause((MeasurementSubsetClause)clause.Clause);
    }

    private void _reconstructViewModels()
    {
        // Replaces the collection object instead of editing it, so bindings update through the
        // StagedExpressionFields notice, and every change discards the existing clause view
        // models.
        StagedExpressionFields = new(_windowConfig.SelectedPredicateClauses.Select(clause =>
            _predicateClauseViewModelFactory.CreateClauseViewModel(clause, _projectItemProperties)).ToList());

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StagedExpressionFields)));
    }

    public SetCalibratedMeasurementSubsetDialogWindowViewModel(List<PredicateProperty> projectItemProperties, IButtonViewModelFactory buttonViewModelFactory,
        IDialogWindowPrompt dialogWindowPrompt, IPredicateClauseViewModelFactory predicateClauseViewModelFactory,
        UserDefinedMeasurementSubsetConfiguration windowConfig)
    {
        // These two fields must be set before the first rebuild below, which reads both.
        _predicateClauseViewModelFactory = predicateClauseViewModelFactory;
        _projectItemProperties = projectItemProperties;

        _windowConfig = windowConfig;
        Name = _windowConfig.SubsetName;

        _windowConfig.ConfigurationChanged += (s, e) =>
        {
            _reconstructViewModels();
        };

        // Builds the initial list, since the event covers only later changes.
        _reconstructViewModels();

        RemoveClauseCommand = ReactiveCommand.Create<UserDefinedPredicateClauseViewModel>(_removeClause);
        AddClauseButtonViewModel = buttonViewModelFactory.CreateTextButton(ReactiveCommand.Create(_addClause), "Add Clause");

        ConfirmButtonViewModel = buttonViewModelFactory.CreateDialogWindowConfirmButton(windowConfig, dialogWindowPrompt, "Confirm");
        CancelButtonViewModel = buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
    }
}
