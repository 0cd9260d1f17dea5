/*
 * Feeds the status bar with two texts and a busy flag. Status events from the background task
 * service set the status message and refresh the busy flag from the service. A nested subscriber
 * registered with the domain event publisher sets the last-saved text whenever a project save
 * event is published. Each setter raises PropertyChanged unconditionally, so bindings update even
 * when a value repeats.
 */
using Application.Services.Actions.ProjectActions;
using Domain.Services.DomainEvents;
using GUI.ViewModels.RibbonSection;
using WellaRia.DomainEvents.Projects;
using WellaRia.Services;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.BackgroundTasks;
using ReactiveUI;
using System;
using System.ComponentModel;

namespace GUI.ViewModels
{
    public class StatusBarViewModel : IStatusBarViewModel
    {
        //Whether background task is in progress
        private bool _isBusy;
        private readonly IBackgroundTaskService _backgroundTaskService;

        public StatusBarViewModel(IBackgroundTaskService backgroundTaskService, IDomainEventPublisher domainEventPublisher)
        {
            _backgroundTaskService = backgroundTaskService;
            // Subscription happens here, so status changes raised before construction are not
            // shown. Both texts start empty and IsBusy starts false.
            _backgroundTaskService.StatusChanged += _onStatusChanged;

            // The handler holds a reference back to this view model, so the save events it
            // receives update this instance's LastSavedMessage.
            _eventHandler = new _domainEventHandler(this);
            domainEventPublisher.Subscribe<ProjectSavedEvent>(_eventHandler);
        }

        //Text of message that appears in the bottom of the window
        private string _statusMessage = "";

        // Text of message showing when the project was last saved
        private string _lastSavedMessage = "";

        private _domainEventHandler _eventHandler;

        private void _onStatusChanged(object? sender, string newStatus)
        {
            StatusMessage = newStatus;
            // The busy state is read from the service on each status change rather than inferred
            // from the message text.
            IsBusy = _backgroundTaskService.IsTaskInProgress;
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set
            {
                _statusMessage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusMessage)!));
            }
        }

        public string LastSavedMessage
        {
            get => _lastSavedMessage;
            set
            {
                _lastSavedMessage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastSavedMessage)!));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBusy)));
            }
        }

        // Fired when a VM property is set
        public event PropertyChangedEventHandler? PropertyChanged;

        // Sets the last save message when new save event is published
        private class _domainEventHandler : IDomainEventSubscriber<ProjectSavedEvent>
        {
            private StatusBarViewModel _parent;

            public _domainEventHandler(StatusBarViewModel parent)
            {
                _parent = parent;
            }


            public void HandleEvent(ProjectSavedEvent domainEvent)
            {
                // The text is "Last Saved " followed by the event's local save time in its default
                // string form.
                _parent.LastSavedMessage = $"Last Saved {domainEvent.SaveTimeLocal}";
            }
        }
    }
}
