/*
 * Contract for defining a named measurement subset as a staged list of predicate clauses; a button
 * adds rows, a command removes them, and confirm and cancel come from the base dialog.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using GUI.ViewModels.Filters;
using System.Windows.Input;
using WellaRia.Entities;

namespace GUI.ViewModels.DialogWindows;

public interface ISetCalibratedMeasurementSubsetDialogWindowViewModel : INotifyPropertyChanged, IDialogWindowViewModel
{
	public IButtonViewModel AddClauseButtonViewModel { get; }
	public ICommand RemoveClauseCommand { get; }
	public ObservableCollection<IUserDefinedPredicateClauseViewModel> StagedExpressionFields { get; }
	public string Name { get; set; }
}
