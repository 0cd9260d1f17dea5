/*
 * Wraps one project action as a ribbon button. The button's command runs the action
 * asynchronously, and its visibility is whatever the action's CanExecute returns at the moment it
 * is read. The full constructor subscribes to project opened, modified and saved domain events,
 * through a nested handler, and to selection changes. Each of these raises PropertyChanged for
 * IsVisible, so bound views ask the action again.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Services;
using IdsInfrastructure.Services.ProjectItems;
using ReactiveUI;
using Domain.Services.DomainEvents;
using WellaRia.Entities.Measurements;

namespace GUI.ViewModels.ProjectItemActionButtons;

public class RibbonButtonViewModel : IButtonViewModel, INotifyPropertyChanged
{
    private IProjectAction _projectAction;

    /// <summary>
    /// This overload subscribes to nothing, so IsVisible is only re-read when a view binds or reads
    /// it again on its own.
    /// </summary>
    public RibbonButtonViewModel(string text, IImage icon, IProjectAction projectAction)
    {
        IsEnabled = true;
        ToolTip = text;
        Image = icon;
        // CreateFromTask runs ExecuteAsync each time the command fires. ReactiveCommand reports
        // that it cannot execute while a previous run is still pending.
        Command = ReactiveCommand.CreateFromTask(projectAction.ExecuteAsync);
        _projectAction = projectAction;
    }

    /// <summary>
    /// This constructor requires the single-selection service and the domain event publisher.
    /// Multi-selection changes are only tracked when that optional service is supplied.
    /// </summary>
    public RibbonButtonViewModel(ISelectedProjectItemService selectedProjectItemService,
        IDomainEventPublisher domainEventPublisher,
        string actionText,
        IImage ribbonIcon,
        IProjectAction projectAction, 
        ISelectedProjectItemsService? selectedProjectItemsService = null)
    {
        IsEnabled = true;
        
        // One handler object is created first and registered for all three project event types, so
        // each of those events leads to the same IsVisible notice.
        var domainEventHandler = new _domainEventHandler(this);

        ToolTip = actionText;
        Image = ribbonIcon;
        Command = ReactiveCommand.CreateFromTask(projectAction.ExecuteAsync);
        _projectAction = projectAction;

        projectAction.CanExecute();
        
        domainEventPublisher.Subscribe<ProjectOpenedEvent>(domainEventHandler);
        domainEventPublisher.Subscribe<ProjectModifiedEvent>(domainEventHandler);
        domainEventPublisher.Subscribe<ProjectSavedEvent>(domainEventHandler);
        
        selectedProjectItemService.SelectedProjectItemChanged += _selectedProjectItemChangedEventHandler;
        if (selectedProjectItemsService != null)
        {
            selectedProjectItemsService.ConfigurationChanged += _multiSelectionChangedEventHandler;
        }
    }

    public string Text { get; }
    public string ToolTip { get; }
    public IImage Image { get; }
    public ICommand Command { get; }
    /// <summary>
    /// This has no cached value. It calls the action on every read, and the handlers only tell
    /// bindings to read it again.
    /// </summary>
    public bool IsVisible => _projectAction.CanExecute();

    private void _selectedProjectItemChangedEventHandler(object? sender, IProjectItem projectItem)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
    }
    
    private void _multiSelectionChangedEventHandler(object? sender, EventArgs e)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
    }
    
    public event PropertyChangedEventHandler? PropertyChanged;
    public bool IsEnabled { get; }

    /// <summary>
    /// The handler is nested so it can raise the parent's PropertyChanged event, which C# allows
    /// only from inside the declaring type. It keeps a reference to the parent it was built with.
    /// </summary>
    private class _domainEventHandler : 
        IDomainEventSubscriber<ProjectOpenedEvent>,
        IDomainEventSubscriber<ProjectModifiedEvent>,
        IDomainEventSubscriber<ProjectSavedEvent>
    {
        private RibbonButtonViewModel _parent;

        public _domainEventHandler(RibbonButtonViewModel parent)
        {
            _parent = parent;
        }
        
        public void HandleEvent(ProjectOpenedEvent domainEvent)
        {
            _parent.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
        }

        public void HandleEvent(ProjectModifiedEvent domainEvent)
        {
            _parent.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
        }

        public void HandleEvent(ProjectSavedEvent domainEvent)
        {
            _parent.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
        }
    }
} 
