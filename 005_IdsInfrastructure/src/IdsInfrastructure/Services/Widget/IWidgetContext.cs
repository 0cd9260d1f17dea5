/*
 * Declares what a widget context offers: the handles it shows, a title, an update event, a support
 * check, and adding, removing or clearing items.
 */
using System;
using System.Collections.Generic;
using WellaRia.ValueObjects;

namespace IdsInfrastructure.Services.Widget;

public interface IWidgetContext
{
    List<ProjectItemHandle> ProjectItemsInContext { get; }

    string WidgetTitle { get; }

    event EventHandler? WidgetContextUpdated;

    bool SupportsProjectItem(ProjectItemHandle projectItemHandle);

    void AddProjectItemToContext(ProjectItemHandle projectItemHandle);

    /// <summary>
    /// The default body adds the handles one at a time through AddProjectItemToContext, so an
    /// implementation that keeps it does one add per handle.
    /// </summary>
    void AddProjectItemsToContext(IEnumerable<ProjectItemHandle> projectItemHandles)
    {
        foreach (var projectItemHandle in projectItemHandles)
            AddProjectItemToContext(projectItemHandle);
    }

    void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle);

    void Clear();
}
