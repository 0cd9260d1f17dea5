using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Widget;

namespace IdsInfrastructure.Services.Tabs;

/// <summary>
/// Implements IDisposable, so it must be disposed once it is no longer used.
/// </summary>
public interface ITabContext : IDisposable
{
	/// <summary>
	/// Raised when the <see cref="IWidgetContext"/> needs to change based on a change to the items in the <see cref="TabContext"/>
	/// </summary>
	event EventHandler TabContextUpdated;

	/// <summary>
	/// This is a read-only view. Change its membership only through AddProjectItemToContext and
	/// RemoveProjectItemFromContext.
	/// </summary>
	IReadOnlyList<ProjectItemHandle> ProjectItemsInContext { get; }

	IEnumerable<string> TabSummaryItems { get; }

	IWidgetContext WidgetContext { get; }

	void AddProjectItemToContext(ProjectItemHandle projectItemHandle);

	void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle);
}
