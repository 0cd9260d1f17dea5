/*
 * Lets callers ask for a project item's context button to be refreshed, which is announced through
 * an event.
 */
using System;
using WellaRia.ValueObjects;

namespace GUI.Services.Project;

public interface IProjectDisplayService
{
    event EventHandler<ProjectItemHandle?>? ProjectItemContextButtonChanged;
    void ProjectItemContextButtonNeedsUpdate(ProjectItemHandle? item);
}
