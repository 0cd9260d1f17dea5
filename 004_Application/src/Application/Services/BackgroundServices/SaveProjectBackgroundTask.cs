/*
 * A background task that saves the current project, passing itself as the status setter so the
 * save can report progress through StatusMessage.
 */
using WellaRia.Services.BackgroundTasks;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.BackgroundTasks;
using System;

namespace Application.Services.BackgroundServices
{
    public class SaveProjectBackgroundTask : IBackgroundTask, IBackgroundTaskStatusSetter
    {
        
        private IProjectContext _projectContext;
        private string _statusMessage;

        public event EventHandler? StatusChanged;

        public SaveProjectBackgroundTask(IProjectContext projectContext)
        {
            _projectContext = projectContext;
            _statusMessage = "";
        }

        public void Execute()
        {
            _projectContext.SaveCurrentProject(this);
        }

        public string StatusMessage
        { 
            get => _statusMessage; 
            // Every assignment raises StatusChanged, even when the new text equals the old one.
            set 
            {
                _statusMessage = value;
                StatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
