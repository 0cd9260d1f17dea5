using WellaRia.Entities.Measurements;

namespace GUI.ViewModels.DialogWindows;

/// <summary>
/// A new name the user gives to a project item or the project.
/// </summary>
public interface IUserDefinedRenamingConfiguration : IUserDefinedConfiguration
{
    string ItemName { get; set; }
    string? ValidationMessage { get; }
}
