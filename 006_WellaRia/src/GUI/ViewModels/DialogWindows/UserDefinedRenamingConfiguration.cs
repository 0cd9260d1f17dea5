/*
 * Holds the name a user types in a rename dialog and checks it with RenamingValidityService.
 * ConfigurationChanged is raised only when the name really changes, and ValidationMessage is
 * recomputed on each read, so listeners should read it again after the event.
 */
using WellaRia.Services.Projects;
using WellaRia.Entities.Measurements;

namespace GUI.ViewModels.DialogWindows;

public class UserDefinedRenamingConfiguration : IUserDefinedRenamingConfiguration, IUserDefinedConfiguration
{
    #region Privates

    private string _itemName;

    #endregion

    public event EventHandler? ConfigurationChanged;

    #region Constructors

    public UserDefinedRenamingConfiguration(string initialItemName) => _itemName = initialItemName;

    #endregion

    #region Property Definitions

    public string ItemName
    {
        get => _itemName;
        set
        {
            // Ordinal, case-sensitive comparison, so assigning the same text again raises no
            // event.
            if (_itemName != value)
            {
                _itemName = value;
                ConfigurationChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }


    /// <summary>
    /// Null means valid; this one fixed message is returned whenever validation fails.
    /// </summary>
    public string? ValidationMessage => ConfigurationIsValid() ? null : "New item name is not valid.";

    public bool ConfigurationIsValid()
    {
        return RenamingValidityService.ItemNameIsValid(_itemName);
    }

    #endregion
}
