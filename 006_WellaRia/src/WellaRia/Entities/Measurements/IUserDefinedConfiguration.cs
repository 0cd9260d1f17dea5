using System;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// A configuration the user edits in a dialog window; raises ConfigurationChanged when the user makes a change.
/// </summary>
public interface IUserDefinedConfiguration
{
    event EventHandler? ConfigurationChanged;
    /// <summary>
    /// Lets the owner check the edited configuration before using it.
    /// </summary>
    bool ConfigurationIsValid();
}
