/*
 * Gives the previewer a fixed summary widget context: two groups of sample items with values and
 * physical units, a title, and an empty item list. Each membership method here is a no-op or
 * reports success, so adding items does not change what is shown, and nothing in this class raises
 * WidgetContextUpdated.
 */
using System;
using System.Collections.Generic;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Widget;

namespace GUI.ViewModels.MockPreviewerViewModels;

public partial class MockSummaryWidgetContext : ISummaryWidgetContext
{
    /// <summary>
    /// Adds the items one at a time in argument order; called with no items, the group stays empty.
    /// </summary>
    private static SummaryGroup _createGroup(params SummaryItem[] items)
    {
        SummaryGroup group = new();
        foreach (SummaryItem item in items) group.AddItem(item);
        return group;
    }
    
    public MockSummaryWidgetContext()
    {
        SummaryGroups =
        [
            _createGroup(
                new SummaryItem("Run Time", "930.5", PhysicalUnits.Seconds),
                new SummaryItem("Blockade Rate", "120.0", PhysicalUnits.ParticlesPerMinute),
                new SummaryItem("Blockade Count", "300", PhysicalUnits.Unitless)
            ),
            _createGroup(
                new SummaryItem("Mean Current", "10.3", PhysicalUnits.PicoAmperes),
                new SummaryItem("Mean RMS Noise", "12.35", PhysicalUnits.PicoAmperes),
                new SummaryItem("Blockade Magnitude Mean", "1.500", PhysicalUnits.PicoAmperes, "(SD = 0.250)")
            )
        ];
        WidgetTitle = "Mock Recording";
        ProjectItemsInContext = new List<ProjectItemHandle>();
    }
    
    public IReadOnlyList<SummaryGroup> SummaryGroups { get; }
    public string WidgetTitle { get; }
    public List<ProjectItemHandle> ProjectItemsInContext { get; }
    public event EventHandler? WidgetContextUpdated;
    public bool SupportsProjectItem(ProjectItemHandle projectItemHandle) => true;
    public void AddProjectItemToContext(ProjectItemHandle projectItemHandle) { }
    /// <summary>
    /// Reports success without storing the handle, so ProjectItemsInContext stays empty.
    /// </summary>
    public bool TryAddProjectItemToContext(ProjectItemHandle projectItemHandle) => true;
    public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle) { }
    public void Clear() { }
}
