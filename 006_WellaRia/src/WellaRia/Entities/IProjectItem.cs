using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Entities;

/// <summary>
/// An item which may appear in the project tree (recording, measurement, calibrated measurement, measurement subset).
/// </summary>
public interface IProjectItem
{
    void Accept(IProjectItemOperationVisitor visitor);
    IProjectItemSummary Accept(IProjectItemSummaryVisitor visitor);
}
