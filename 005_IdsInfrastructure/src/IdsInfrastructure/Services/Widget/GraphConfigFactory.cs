/*
 * Builds a graph configuration for a project item, using the item's runtime type to choose which
 * id field the config carries. Every supported item gets a circle marker and a colour from the
 * injected IColourGenerator.
 */
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Widget;

public class GraphConfigFactory : IProjectItemGraphConfigFactory
{
    readonly IColourGenerator _colourGenerator;

    public GraphConfigFactory(IColourGenerator colourGenerator)
    {
        _colourGenerator = colourGenerator;
    }

    public ProjectItemGraphConfig? Create(IProjectItem projectItem)
    {
        // The colour is requested before the type check, so GenerateNextColor runs even for an
        // item that ends up returning null.
        var color = _colourGenerator.GenerateNextColor();

        // The first matching case wins, so an object that matches several of these types takes the
        // id slot of the earliest one. Each config sets exactly one named id. Items of any other
        // type give null.
        switch (projectItem)
        {
            case CalibratedMeasurement calibratedMeasurement:
                return new ProjectItemGraphConfig(color, ScatterMarkerType.Circle, CalibratedMeasurementId: calibratedMeasurement.Id);
            case MeasurementSubset measurementSubset:
                return new ProjectItemGraphConfig(color, ScatterMarkerType.Circle, MeasurementSubsetId: measurementSubset.Id);
            case Measurement measurement:
                return new ProjectItemGraphConfig(color, ScatterMarkerType.Circle, MeasurementId: measurement.Id);
            case Recording recording:
                return new ProjectItemGraphConfig(color, ScatterMarkerType.Circle, RecordingId: recording.Id);
            default:
                return null;
        }
    }
}
