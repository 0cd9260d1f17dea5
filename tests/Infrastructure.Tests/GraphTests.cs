/*
 * Checks the graph data services against the four-blockade test project. Histograms give the
 * percentage of blockades per bin, both for a recording and for a measurement subset. The scatter
 * plot pairs each particle's size with its charge. Each service is built with a default
 * configuration from GraphConfigurationService, visits one project item, and exposes a single
 * series holding points, legend text and colour.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.Logging.Abstractions;
using WellaRia.Other.Widgets;

namespace Infrastructure.Tests;

public class GraphTests : IDisposable
{
    private readonly TestProject _project = new();
    private readonly GraphConfigurationService _graphConfigurations = new();

    public void Dispose() => _project.Dispose();

    [Fact]
    public void BlockadeMagnitudeHistogramOfARecordingGivesThePercentagePerBin()
    {
        var recording = _project.CreateWithRecording();
        var configuration = _graphConfigurations.CreateDefaultHistogramConfiguration(HistogramType.BlockadeMagnitude);
        // With 2 nA bins, magnitudes 1, 2, 3 and 4 fall into the bins starting at 0, 2, 2 and 4,
        // which is 1, 2 and 1 of the 4 blockades.
        configuration.BinSize = 2;
        var service = new ProjectItemHistogramDataService(NullLogger<ProjectItemHistogramDataService>.Instance,
            _project.Context, configuration, _project.GraphConfigServices);

        Assert.True(service.ProjectItemSupported(recording));
        service.Visit(recording);

        var graph = Assert.Single(service.ProjectItemGraphData);
        // The default unit is a percentage, so the y values are shares of the blockades rather
        // than counts.
        Assert.Equal(HistogramUnitType.Percentage, configuration.UnitType);
        // Magnitudes 1, 2, 3, 4 nA in bins of 2 nA starting at 0.
        Assert.Equal([(0.0, 25.0), (2.0, 50.0), (4.0, 25.0)], graph.Points.XAxis.Zip(graph.Points.YAxis).Order());
        Assert.Equal(recording.GetDisplayName(), graph.Points.LegendText);
        Assert.Equal("#FFF04B9E", graph.Config.Colour);
    }

    [Fact]
    public void BlockadeMagnitudeHistogramOfAMeasurementSubsetGivesThePercentagePerBin()
    {
        var calibratedMeasurement = _project.AddCalibratedMeasurement(_project.CreateWithRecording());
        MeasurementSubset subset;
        using (var uow = _project.Context.CreateUnitOfWork())
        {
            // The subset keeps the particles of at most 300 nm and is committed so the graph
            // services can read it.
            subset = uow.CalibratedMeasurementRepository.Get(calibratedMeasurement.Id).CreateSubset(
                [new MeasurementSubsetClause(PredicateProperty.ParticleDiameter_nM, PredicateOperationType.LessThanOrEqual, 300)], "Small");
            uow.MeasurementSubsetRepository.Add(subset);
            uow.Commit();
        }
        // The subset's own graph config is added before the histogram visits it, and the
        // disposable config service is released straight after.
        using (var graphConfigs = _project.GraphConfigServices.CreateGraphConfigService())
            graphConfigs.AddNewGraphConfig(_project.GraphConfigFactory.Create(subset)!);
        var configuration = _graphConfigurations.CreateDefaultHistogramConfiguration(HistogramType.BlockadeMagnitude);
        configuration.BinSize = 2;
        var service = new ProjectItemHistogramDataService(NullLogger<ProjectItemHistogramDataService>.Instance,
            _project.Context, configuration, _project.GraphConfigServices);

        service.Visit(subset);

        // The particles up to 300 nm are those of the blockades of 1, 2 and 3 nA.
        var graph = Assert.Single(service.ProjectItemGraphData);
        // Three blockades remain: bin 0 holds magnitude 1 (33.3%) and bin 2 holds 2 and 3 (66.7%).
        // The y values are rounded to one place because these shares are repeating decimals.
        Assert.Equal([(0.0, 33.3), (2.0, 66.7)], graph.Points.XAxis.Zip(graph.Points.YAxis, (x, y) => (x, Math.Round(y, 1))).Order());
    }

    [Fact]
    public void ParticleSizeVsChargeScatterPlotOfASizeAndZetaCalibratedMeasurement()
    {
        var calibratedMeasurement = _project.AddCalibratedMeasurement(_project.CreateWithRecording());
        var service = new ProjectItemScatterPlotDataService(NullLogger<ProjectItemScatterPlotDataService>.Instance,
            _project.Context, _graphConfigurations.CreateDefaultScatterPlotConfiguration(ScatterPlotType.ParticleSizeVsCharge),
            _project.GraphConfigServices);

        // This plot is only for calibrated measurements and does not accept recordings.
        Assert.False(service.RecordingsSupported);
        Assert.True(service.ProjectItemSupported(calibratedMeasurement));
        service.Visit(calibratedMeasurement);

        var graph = Assert.Single(service.ProjectItemGraphData);
        // Each particle's diameter, from 100 to 400 nm, is paired with a charge of minus one tenth
        // of that number, in mV.
        Assert.Equal([(100.0, -10.0), (200.0, -20.0), (300.0, -30.0), (400.0, -40.0)],
            graph.Points.XAxis.Zip(graph.Points.YAxis).Order());
        Assert.Equal("CM", graph.Points.LegendText);
        // The colour is only checked to be set, not checked for a particular value.
        Assert.NotEqual(string.Empty, graph.Config.Colour);
    }
}
