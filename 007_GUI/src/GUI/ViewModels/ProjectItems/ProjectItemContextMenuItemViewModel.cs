using Application.Services.Actions.ProjectActions;
using ReactiveUI;
using System.Windows.Input;

namespace GUI.ViewModels.ProjectItems
{
    /// <summary>
    /// A view model for an item that appears in the project item context menu
    /// </summary>
    public class ProjectItemContextMenuItemViewModel
    {
        public string Description { get; }
        public ICommand Command { get; }
        public bool IsEnabled { get; }

        /// <summary>
        /// Constructor for the project item context menu item view model
        /// </summary>
        /// <param name="description">The text that will appear on the button</param>
        /// <param name="projectAction">The action that will be performed when the button is clicked</param>
        public ProjectItemContextMenuItemViewModel(string description, IProjectAction projectAction, bool isEnabled)
        {
            Description = description;
            // The command awaits the action's ExecuteAsync. No can-execute condition is given, so
            // IsEnabled does not gate the command itself.
            Command = ReactiveCommand.CreateFromTask(projectAction.ExecuteAsync);
            IsEnabled = isEnabled;
        }
    }
}
