/*
 * Marker shapes for scatter points; Circle is the only value.
 */
namespace IdsInfrastructure.DataStructures.Widgets;

public enum ScatterMarkerType
{
    Circle
}
