/*
 * A selected-item service whose SelectedProjectItem is a plain settable handle. Its change event
 * drops every subscriber, so setting the handle notifies nobody.
 */
using System;
using WellaRia.Entities;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockSelectedProjectItemService : ISelectedProjectItemService
{
    public event EventHandler<IProjectItem?> SelectedProjectItemChanged
    {
        add { }
        remove { }
    }
    public ProjectItemHandle? SelectedProjectItem { get; set; }
}
