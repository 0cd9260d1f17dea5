/*
 * Same clause-editing contract as the subset dialog but without a name; it also redeclares
 * PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using GUI.ViewModels.Filters;
using System.Windows.Input;

namespace GUI.ViewModels.DialogWindows;

public interface ISetFilterDialogWindowViewModel : INotifyPropertyChanged, IDialogWindowViewModel
{
	public event PropertyChangedEventHandler? PropertyChanged;
	public IButtonViewModel AddClauseButtonViewModel { get; }
	public ICommand RemoveClauseCommand { get; }
	public ObservableCollection<IUserDefinedPredicateClauseViewModel> StagedExpressionFields { get; }
}
