/*
 * A selection configuration that ignores every add, remove and deselect call. It reports any
 * handle as selected because HandleIsInSelection returns true unconditionally.
 */
using System;
using WellaRia.Entities.Measurements;
using WellaRia.ValueObjects;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockSelectionConfiguration : ISelectionConfiguration
{
    public void DeselectAll() { }
    public void AddHandleToSelection(ProjectItemHandle projectItemHandle) { }
    public void RemoveHandleFromSelection(ProjectItemHandle projectItemHandle) { }

    public bool HandleIsInSelection(ProjectItemHandle projectItemHandle)
    {
        return true;
    }
    public event EventHandler? ConfigurationChanged;
}
