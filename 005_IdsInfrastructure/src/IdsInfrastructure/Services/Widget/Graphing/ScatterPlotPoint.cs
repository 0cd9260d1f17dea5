/*
 * An immutable point with two double coordinates, both fixed by the constructor.
 */
namespace IdsInfrastructure.Services.Widget.Graphing;

public class ScatterPlotPoint
{
    public ScatterPlotPoint(double x, double y)
    {
	this.X = x;
	this.Y = y;
    }

    public double X { get; }
    public double Y { get; }
}
