using WellaRia.Other.Widgets;

namespace IdsInfrastructure.DataStructures.Widgets.Graphing;

/// <summary>
/// The points of one project item in a graph widget, with the item's graph config (colour, marker).
/// </summary>
public class GraphData
{
    public GraphData(GraphPoints points, ProjectItemGraphConfig config)
    {
        Points = points;
        Config = config;
    }

    public GraphPoints Points { get; }
    public ProjectItemGraphConfig Config { get; }
}
