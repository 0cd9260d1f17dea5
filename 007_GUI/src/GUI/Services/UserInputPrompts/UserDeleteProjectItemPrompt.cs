using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to delete a project item with a dialog window.
/// </summary>
public class UserDeleteProjectItemPrompt : IUserDeleteProjectItemPrompt, IDialogWindowPrompt
{
    private IDialogWindowViewModelFactory _viewModelFactory;
    private ILogger<UserDeleteProjectItemPrompt> _logger;
    private MainWindowContainerService _mainWindowContainerService;
    private ConfirmDeleteProjectItemDialogWindow? _dialogWindow;
    public UserDeleteProjectItemPrompt(
        IDialogWindowViewModelFactory viewModelFactory,
        ILogger<UserDeleteProjectItemPrompt> logger,
        MainWindowContainerService mainWindowContainerService)
    {
        _viewModelFactory = viewModelFactory;
        _logger = logger;
        _mainWindowContainerService = mainWindowContainerService;
    }

    /// <summary>
    /// Gets a display name for a project item.
    /// </summary>
    /// <param name="projectItem">The project item.</param>
    /// <returns>A display name for the item.</returns>
    /// <exception cref="ArgumentException">If the project item type is unknown.</exception>
    private string _getItemName(IProjectItem projectItem)
    {
        if (projectItem is Measurement measurement)
        {
            return measurement.MeasurementName;
        }
        else if (projectItem is Recording recording)
        {
            return recording.GetDisplayName();
        }
        else if (projectItem is CalibratedMeasurement calibratedMeasurement)
        {
            return calibratedMeasurement.Name;
        }
        else if (projectItem is MeasurementSubset measurementSubset)
        {
            return measurementSubset.MeasurementSubsetName;
        }
        else
        {
            throw new ArgumentException("Unknown project item type.");
        }
    }

    /// <summary>
    /// Prompts the user to confirm deletion of a project item.
    /// </summary>
    /// <param name="projectItemToDelete">The item to delete</param>
    /// <param name="projectItemHandle">The handle of the item to delete.</param>
    /// <returns>The user's confirm-delete configuration.</returns>
    public async Task<IUserConfirmDeleteProjectItemConfiguration> PromptUserAsync(IProjectItem projectItemToDelete, ProjectItemHandle projectItemHandle)
    {
        // The name is resolved first, so an unsupported item type throws before anything is logged
        // or any dialog opens.
        string itemName = _getItemName(projectItemToDelete);
        _logger.LogInformation($"Deleting project item: {itemName}");
        // The factory receives the configuration the dialog will fill, so the view model and the
        // returned result share one instance.
        var userConfig = await _showConfirmDeleteDialogAsync(userConfig =>
            _viewModelFactory.CreateDeleteProjectItemDialogWindowViewModel(itemName, this, userConfig, projectItemHandle));
        _logger.LogInformation($"User's response to deleting project item: {userConfig.DeleteDesired}");
        return userConfig;
    }

    /// <summary>
    /// Prompts the user to confirm deletion of a project item.
    /// </summary>
    /// <param name="itemDescriptions">The items to delete.</param>
    /// <param name="skippedCount">The number of items that will not be deleted.</param>
    /// <returns>The user's confirm-delete configuration.</returns>
    public async Task<IUserConfirmDeleteProjectItemConfiguration> PromptUserAsync(IReadOnlyList<string> itemDescriptions, int skippedCount)
    {
        // For example ["A", "B"] becomes "- A\n- B". An empty list gives an empty string, and the
        // dialog still opens.
        var itemNamesText = string.Join("\n", itemDescriptions.Select(d => $"- {d}"));
        _logger.LogInformation($"Deleting project items ({skippedCount} skipped):\n{itemNamesText}");
        var userConfig = await _showConfirmDeleteDialogAsync(userConfig =>
            _viewModelFactory.CreateDeleteProjectItemsDialogWindowViewModel(itemDescriptions, skippedCount, this, userConfig));
        _logger.LogInformation($"User's response to deleting project items: {userConfig.DeleteDesired}");
        return userConfig;
    }

    /// <summary>
    /// Shows the confirm-delete dialog and returns the user's response.
    /// </summary>
    /// <param name="createViewModel">Creates the view model for the given config.</param>
    /// <returns>The user's confirm-delete configuration.</returns>
    private async Task<IUserConfirmDeleteProjectItemConfiguration> _showConfirmDeleteDialogAsync(Func<IUserConfirmDeleteProjectItemConfiguration, IConfirmDeleteProjectItemDialogWindowViewModel> createViewModel)
    {
        // Shared by both overloads, so a second delete prompt throws while either kind is open.
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot prompt user to delete project item while another prompt is open.");
        }

        // A fresh configuration per prompt; DeleteDesired is set only after the dialog closes.
        var userConfig = new UserConfirmDeleteProjectItemConfiguration();
        var windowViewModel = createViewModel(userConfig);

        bool? dialogResult = await Dispatcher.UIThread.InvokeAsync(() =>
        {

            _dialogWindow = new ConfirmDeleteProjectItemDialogWindow
            {
                DataContext = windowViewModel
            };

            return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
        });

        _dialogWindow = null;
        // A null result (closed without a choice) counts as cancel, so closing the window never
        // leads to deletion.
        bool dialogCancelled = dialogResult ?? true;
        // For example, a result of false means not cancelled, so DeleteDesired is true. Unlike the
        // other prompts, this always returns a configuration, never null.
        userConfig.DeleteDesired = !dialogCancelled;

        return userConfig;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}
