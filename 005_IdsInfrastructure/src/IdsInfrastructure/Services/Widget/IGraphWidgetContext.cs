/*
 * Extends the widget context with a list of graph data and a flag for recording support.
 */
using IdsInfrastructure.DataStructures.Widgets.Graphing;

namespace IdsInfrastructure.Services.Widget;

public interface IGraphWidgetContext : IWidgetContext
{
	List<GraphData> GraphData { get; }
	bool SupportsRecordings { get; }
}
