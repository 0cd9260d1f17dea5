/*
 * Selection service for the GUI that keeps no state: the getter always returns null, assignments
 * are discarded, and subscriptions to the change event are dropped, so it never fires.
 */
#nullable enable
using System;
using WellaRia.Entities;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.Services.MockServices;

internal class SelectedProjectItemServiceGuiMock : ISelectedProjectItemService
{
    public ProjectItemHandle? SelectedProjectItem
    {
        get { return null; }
        set { }
    }

    public event EventHandler<IProjectItem> SelectedProjectItemChanged
    {
        add { }
        remove { }
    }
}
