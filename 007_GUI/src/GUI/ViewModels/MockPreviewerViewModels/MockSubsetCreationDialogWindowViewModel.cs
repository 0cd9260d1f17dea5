/*
 * Provides a fixed state for the subset creation dialog: three selectable predicate properties,
 * four staged clauses and a settable name. The add and remove clause commands do nothing. The add,
 * confirm and cancel button view models are left null, and IsWindowStateValid stays false. The
 * constructor fills the property list first, because the clause initializers index into it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Media;
using GUI.ViewModels.DialogWindows;
using GUI.ViewModels.Filters;
using WellaRia.Entities.SelectionCriteria;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockSubsetCreationDialogWindowViewModel : ISetCalibratedMeasurementSubsetDialogWindowViewModel
{
    public List<PredicateProperty> ProjectItemProperties { get; }
    public IButtonViewModel AddClauseButtonViewModel { get; }
    public ICommand AddClauseCommand { get; }
    public ICommand RemoveClauseCommand { get; }
    private ObservableCollection<IUserDefinedPredicateClauseViewModel> _stagedExpressionFields;
    public ObservableCollection<IUserDefinedPredicateClauseViewModel> StagedExpressionFields { get; }
    public bool IsWindowStateValid { get; }
    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    private ISetCalibratedMeasurementSubsetDialogWindowViewModel _setCalibratedMeasurementSubsetDialogWindowViewModelImplementation;
    /// <summary>
    /// Name starts null and has a public setter. Nothing here raises PropertyChanged when it
    /// changes.
    /// </summary>
    public string Name { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    public MockSubsetCreationDialogWindowViewModel()
    {
        // This must come before the clauses below, which each read entry 0. An empty list would
        // throw ArgumentOutOfRangeException there.
        ProjectItemProperties = new List<PredicateProperty>
        {
            PredicateProperty.BlockadeBaseline_nA,
            PredicateProperty.BlockadeMagnitude_nA,
            PredicateProperty.ParticleDwellTime_ms,
        };
        
        AddClauseCommand = ReactiveCommand.Create(() => { });
        RemoveClauseCommand = ReactiveCommand.Create(() => { });

        _stagedExpressionFields =
        [
            new MockPredicateClauseViewModel()
            {
                // All four clauses start on ProjectItemProperties[0], which is
                // BlockadeBaseline_nA.
                PredicateProperty = ProjectItemProperties[0]
            },
            new MockPredicateClauseViewModel()
            {
                PredicateProperty = ProjectItemProperties[0]
            },
            new MockPredicateClauseViewModel()
            {
                PredicateProperty = ProjectItemProperties[0]
            },
            new MockPredicateClauseViewModel()
            {
                PredicateProperty = ProjectItemProperties[0]
            }
        ];
        
        // The items are copied into a new collection. Adding or removing through
        // StagedExpressionFields does not affect _stagedExpressionFields, though both hold the
        // same clause objects.
        StagedExpressionFields = new ObservableCollection<IUserDefinedPredicateClauseViewModel>(_stagedExpressionFields);
    }
}
