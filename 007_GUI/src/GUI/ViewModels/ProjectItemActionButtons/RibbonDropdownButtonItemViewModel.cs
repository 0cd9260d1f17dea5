/*
 * Represents one entry in a ribbon dropdown. It pairs an enum value used as its name with a
 * command that runs a project action asynchronously. Whether the entry can display is asked of the
 * action on each read. Changes in single or multi-selection raise PropertyChanged for CanDisplay
 * so bindings re-read it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using IdsInfrastructure.Services.ProjectItems;
using ReactiveUI;

namespace GUI.ViewModels.ProjectItemActionButtons;

public class RibbonDropdownButtonItemViewModel : INotifyPropertyChanged
{
    private IProjectAction _projectAction;

    public event PropertyChangedEventHandler? PropertyChanged;

    private void _selectedProjectItemChangedEventHandler(object? sender, IProjectItem projectItem)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanDisplay)));
    }
    
    private void _multiSelectionChangedEventHandler(object? sender, EventArgs e)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanDisplay)));
    }
    
    /// <summary>
    /// This constructor leaves _projectAction and Command null, so reading CanDisplay on such an
    /// instance throws NullReferenceException.
    /// </summary>
    public RibbonDropdownButtonItemViewModel()
    {
    }
    
    public RibbonDropdownButtonItemViewModel(ISelectedProjectItemService selectedProjectItemService,
        IProjectAction projectAction,
        Enum name,
        ISelectedProjectItemsService? selectedProjectItemsService = null)
    {
        _projectAction = projectAction;
        Name = name;
        Command = ReactiveCommand.CreateFromTask(projectAction.ExecuteAsync);

        // The single-selection service is dereferenced here and must not be null. The
        // multi-selection service is optional and is only subscribed when supplied.
        selectedProjectItemService.SelectedProjectItemChanged += _selectedProjectItemChangedEventHandler;
        if (selectedProjectItemsService != null)
        {
            selectedProjectItemsService.ConfigurationChanged += _multiSelectionChangedEventHandler;
        }
    }

    public Enum Name { get; }

    /// <summary>
    /// This is evaluated fresh on every read, with no stored value. The selection handlers exist
    /// only to announce that it may have changed.
    /// </summary>
    public bool CanDisplay => _projectAction.CanExecute();
    public ICommand Command { get; }
}
