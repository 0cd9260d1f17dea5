/*
 * Holds the text and buttons for a confirmation dialog shown before deleting project items. One
 * constructor covers a single item, switches the wording to ungroup for measurement handles and
 * lets the prompt be suppressed. The other lists several recordings for bulk deletion, notes how
 * many will be skipped and never allows suppression. Both build their buttons through the same
 * helper, and the show-again checkbox reads and writes the shared user configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using WellaRia.Entities.Measurements;
using WellaRia.ValueObjects;
using ReactiveUI;
using System.Windows.Input;
using System;

namespace GUI.ViewModels.DialogWindows;

public class ConfirmDeleteProjectItemDialogWindowViewModel : IConfirmDeleteProjectItemDialogWindowViewModel
{
    private readonly IUserConfirmDeleteProjectItemConfiguration _userConfig;

    /// <summary>
    /// Compares exact types, so a null handle or any other item type, including a type derived from
    /// either one, gets the delete wording.
    /// </summary>
    private static bool _isUngroupAction(ProjectItemHandle? handle)
    {
        return handle?.ProjectItemType == typeof(Measurement) ||
               handle?.ProjectItemType == typeof(CalibratedMeasurement);
    }

    public ConfirmDeleteProjectItemDialogWindowViewModel(string itemName,
        IButtonViewModelFactory buttonViewModelFactory, UserDeleteProjectItemPrompt promptWindowViewModel,
        IUserConfirmDeleteProjectItemConfiguration config, ProjectItemHandle? projectItemHandle = null)
    {
        ItemName = itemName;
        var isUngroup = _isUngroupAction(projectItemHandle);
        var actionVerb = isUngroup ? "Ungroup" : "Delete";
        TitleText = isUngroup ? "Confirm Ungroup" : "Confirm Delete";
        BodyText = isUngroup
            ? $"Would you like to ungroup \"{itemName}\"?"
            : $"Would you like to delete \"{itemName}\"?";
        ItemListText = "";
        CanSuppressPrompt = true;

        (ActionButtonViewModel, CancelButtonViewModel) = _createButtons(buttonViewModelFactory, promptWindowViewModel,
            actionVerb);
        _userConfig = config;
    }

    /// <summary>
    /// Example: descriptions [A, B, C] with skippedCount 1 give the body "Would you like to delete
    /// these 3 recordings?" and then a line saying 1 selected recording belongs to a Measurement
    /// and will be skipped. The item list reads "- A", "- B", "- C" on separate lines.
    /// </summary>
    public ConfirmDeleteProjectItemDialogWindowViewModel(
        IReadOnlyList<string> itemDescriptions,
        int skippedCount,
        IButtonViewModelFactory buttonViewModelFactory,
        UserDeleteProjectItemPrompt promptWindowViewModel,
        IUserConfirmDeleteProjectItemConfiguration config)
    {
        ItemName = $"{itemDescriptions.Count} selected recordings";
        TitleText = "Confirm Delete";
        var noun = itemDescriptions.Count == 1 ? "recording" : "recordings";
        BodyText = $"Would you like to delete these {itemDescriptions.Count} {noun}?";

        if (skippedCount > 0)
        {
            var belongs = skippedCount == 1 ? "selected recording belongs" : "selected recordings belong";
            BodyText += $"\n{skippedCount} {belongs} to a Measurement and will be skipped.";
        }

        ItemListText = string.Join("\n", itemDescriptions.Select(description => $"- {description}"));
        CanSuppressPrompt = false;

        (ActionButtonViewModel, CancelButtonViewModel) = _createButtons(buttonViewModelFactory, promptWindowViewModel,
            "Delete");
        _userConfig = config;
    }

    /// <summary>
    /// Cancel closes the prompt with true and the action button closes it with false; only the
    /// action label differs between the two constructors.
    /// </summary>
    private static (IButtonViewModel Action, IButtonViewModel Cancel) _createButtons(
        IButtonViewModelFactory buttonViewModelFactory, UserDeleteProjectItemPrompt promptWindowViewModel,
        string actionVerb)
    {
        // ReSharper disable once AssignNullToNotNullAttribute
        ICommand cancelCommand = ReactiveCommand.Create(() => { promptWindowViewModel.Close(true); });
        // ReSharper disable once AssignNullToNotNullAttribute
        ICommand confirmCommand = ReactiveCommand.Create(() => { promptWindowViewModel.Close(false); });

        var cancelButton = buttonViewModelFactory.CreateTextButton(cancelCommand, "Cancel");
        var actionButton = buttonViewModelFactory.CreateTextButton(confirmCommand, actionVerb);
        return (actionButton, cancelButton);
    }

    public string ItemName { get; set; }
    public string TitleText { get; }
    public string BodyText { get; }
    public string ItemListText { get; }
    /// <summary>
    /// Empty for the single-item dialog, and also for the bulk dialog when no descriptions are
    /// given, since joining an empty sequence yields an empty string.
    /// </summary>
    public bool HasItemList => ItemListText.Length > 0;
    public bool CanSuppressPrompt { get; }

    /// <summary>
    /// Writes straight to the shared configuration and raises no change event of its own.
    /// </summary>
    public bool ShowPromptInFuture
    {
        get => _userConfig.ShowPromptInFuture;
        set => _userConfig.ShowPromptInFuture = value;
    }

    public IButtonViewModel ActionButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
}
