/*
 * Backs a rename dialog whose edited name and validation state live in the configuration object.
 * The view model forwards Name to the configuration. It re-raises the validation properties
 * whenever the configuration reports a change.
 */
using WellaRia.Entities.Measurements;
using GUI.Services.UserInputPrompts;

namespace GUI.ViewModels.DialogWindows;

public class EditNameDialogWindowViewModel : IEditNameDialogWindowViewModel
{
    private readonly UserDefinedRenamingConfiguration _config;

    public EditNameDialogWindowViewModel(IButtonViewModelFactory buttonViewModelFactory,
        IDialogWindowPrompt dialogWindowPrompt, UserDefinedRenamingConfiguration config, string itemToRename)
    {
        ItemToRename = itemToRename;
        _config = config;
        // ValidationMessage and HasValidationError are computed from the configuration and have no
        // setters. Without this handler, bound views would never learn that they changed.
        _config.ConfigurationChanged += delegate(object? _, EventArgs _)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ValidationMessage)));
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(HasValidationError)));
        };
        SaveButtonViewModel = buttonViewModelFactory.CreateDialogWindowConfirmButton(config, dialogWindowPrompt, "Update");
        CancelButtonViewModel = buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    public string Name
    {
        get => _config.ItemName;
        set
        {
            // An unchanged value returns early, so assigning the same name neither touches the
            // configuration nor raises PropertyChanged.
            if (_config.ItemName == value)
                return;
            _config.ItemName = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
        }
    }

    public string ItemToRename { get; }

    public string ValidationMessage => _config.ValidationMessage;

    /// <summary>
    /// Runs ConfigurationIsValid on every read, so it reflects the configuration's current state
    /// rather than a stored value.
    /// </summary>
    public bool HasValidationError => !_config.ConfigurationIsValid();

    public IButtonViewModel SaveButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
}
