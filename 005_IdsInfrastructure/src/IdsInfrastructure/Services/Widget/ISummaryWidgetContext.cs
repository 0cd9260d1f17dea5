/*
 * Extends the widget context with summary groups and an add method that reports success as a bool.
 */
using WellaRia.ValueObjects;

namespace IdsInfrastructure.Services.Widget;

public interface ISummaryWidgetContext : IWidgetContext
{
	IReadOnlyList<SummaryGroup> SummaryGroups { get; }

	bool TryAddProjectItemToContext(ProjectItemHandle projectItemHandle);
}
