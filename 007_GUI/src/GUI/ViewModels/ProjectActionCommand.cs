/*
 * Adapts a project action to ICommand. CanExecute forwards to the action, and Execute starts the
 * action's async work without waiting for it to finish.
 */
using Application.Services.Actions.ProjectActions;
using System;
using System.Windows.Input;

namespace GUI.ViewModels
{
    public class ProjectActionCommand : ICommand
    {
        private IProjectAction _action;

        public ProjectActionCommand(IProjectAction action)
        {
            _action = action;
        }

        /// <summary>
        /// Subscriptions are ignored, so this command never prompts bound controls to re-query
        /// CanExecute.
        /// </summary>
        public event EventHandler? CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object? parameter)
        {
            return _action.CanExecute();
        }

        public void Execute(object? parameter)
        {
            _ = _action.ExecuteAsync();
        }
    }
}
