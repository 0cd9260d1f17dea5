using System;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// A selection of project items; raises ConfigurationChanged when the selection changes.
/// </summary>
public interface ISelectionConfiguration
{
    void DeselectAll();
    void AddHandleToSelection(ProjectItemHandle projectItemHandle);
    void RemoveHandleFromSelection(ProjectItemHandle projectItemHandle);
    bool HandleIsInSelection(ProjectItemHandle projectItemHandle);
    /// <summary>
    /// Plain EventHandler carries no detail of which handle changed.
    /// </summary>
    event EventHandler? ConfigurationChanged;
}
