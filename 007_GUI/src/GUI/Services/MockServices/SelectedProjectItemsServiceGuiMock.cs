/*
 * Multi-selection service that keeps no state: the selection is always an empty array, and the
 * add, remove and deselect calls do nothing. No handle is ever reported as selected, and nothing
 * in the class raises ConfigurationChanged.
 */
#nullable enable
using System;
using System.Collections.Generic;
using WellaRia.Entities.Measurements;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.Services.MockServices;

internal class SelectedProjectItemsServiceGuiMock : ISelectedProjectItemsService
{
    public IReadOnlyList<ProjectItemHandle> SelectedProjectItems => Array.Empty<ProjectItemHandle>();

    public void DeselectAll()
    {
    }

    public void AddHandleToSelection(ProjectItemHandle projectItemHandle)
    {
    }

    public void RemoveHandleFromSelection(ProjectItemHandle projectItemHandle)
    {
    }

    public bool HandleIsInSelection(ProjectItemHandle projectItemHandle)
    {
        return false;
    }

    public event EventHandler? ConfigurationChanged;
}
