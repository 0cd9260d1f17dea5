/*
 * Renders a calibrated measurement's particle-size or particle-charge histogram as BMP image bytes
 * for reports. Each public method builds a default histogram configuration. _getGraphData then
 * bins the measurement, optionally replacing the bin size with an automatic estimate fitted to the
 * allowed range, and returns the first graph series. _renderHistogram draws that series as bars
 * sized to the final bin size, with fixed styling.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.TickGenerators;

namespace GUI.Services.Reports;

public class ReportHistogramImageService : IdsInfrastructure.Services.Reports.IReportHistogramImageService
{
    private readonly IWidgetDataServiceFactory _widgetDataServiceFactory;
    private readonly IGraphConfigurationService _graphConfigurationService;

    private const string _belvoniaPinkHex = "#F04B9E";
    private const string _belvoniaDarkBlueGreyHex = "#040D13";

    public ReportHistogramImageService(
        IWidgetDataServiceFactory widgetDataServiceFactory,
        IGraphConfigurationService graphConfigurationService)
    {
        _widgetDataServiceFactory = widgetDataServiceFactory;
        _graphConfigurationService = graphConfigurationService;
    }

    public byte[] RenderParticleSizeHistogram(CalibratedMeasurement calibratedMeasurement, int widthPx, int heightPx)
    {
        // The size histogram depends on the measurement's calibration type; the charge histogram
        // passes null for it.
        var histogramConfig = _graphConfigurationService.CreateDefaultHistogramConfiguration(
            HistogramType.ParticleSize,
            calibratedMeasurement.CalibrationType);
        var graphData = _getGraphData(histogramConfig, calibratedMeasurement, out var binnedConfig);
        return _renderHistogram(binnedConfig, graphData, widthPx, heightPx);
    }

    public byte[] RenderParticleChargeHistogram(CalibratedMeasurement calibratedMeasurement, int widthPx, int heightPx)
    {
        var histogramConfig = _graphConfigurationService.CreateDefaultHistogramConfiguration(
            HistogramType.ParticleCharge,
            null);
        var graphData = _getGraphData(histogramConfig, calibratedMeasurement, out var binnedConfig);
        return _renderHistogram(binnedConfig, graphData, widthPx, heightPx);
    }

    private IdsInfrastructure.DataStructures.Widgets.Graphing.GraphData _getGraphData(
        HistogramConfiguration config,
        CalibratedMeasurement calibratedMeasurement,
        out HistogramConfiguration binnedConfig)
    {
        // The data service is created before the bin size is final; UpdateConfiguration later
        // pushes the fitted value into it.
        var dataService = _widgetDataServiceFactory.CreateHistogramService(config);

        // The estimate comes from this one measurement, passed to Shared as a one-element list.
        var automaticBinSizeEstimate = config.AutomaticBinSize
            ? WellaRia.Services.Widgets.AutomaticBinSize.Shared([dataService.AutomaticBinSizeOf(calibratedMeasurement)])
            : (AutomaticBinSizeEstimate?)null;

        if (automaticBinSizeEstimate is not null)
        {
            // Fit combines the estimate with the range from GetBinSizeRange, and the result
            // overwrites the config's bin size in place.
            config.BinSize = WellaRia.Services.Widgets.AutomaticBinSize.Fit(
                automaticBinSizeEstimate.Value,
                _graphConfigurationService.GetBinSizeRange(config));

            dataService.UpdateConfiguration(config);
        }

        // Visit comes after any UpdateConfiguration, so the binning uses the final bin size.
        dataService.Visit(calibratedMeasurement);

        // Same object as the input config, now carrying the bin size that was actually used.
        binnedConfig = config;
        // First throws if visiting produced no graph data.
        return dataService.ProjectItemGraphData.First();
    }

    private byte[] _renderHistogram(HistogramConfiguration config, IdsInfrastructure.DataStructures.Widgets.Graphing.GraphData data, int widthPx, int heightPx)
    {
        var plot = new Plot();

        var graphPoints = data.Points;
        var bars = plot.Add.Bars(graphPoints.XAxis, graphPoints.YAxis);
        bars.Color = Color.FromHex(_belvoniaPinkHex);

        // Each bar gets the full bin width and is shifted by half a bin, e.g. a point at X=10 with
        // bin size 2 is centered at 11 and spans 10 to 12.
        foreach (var bar in bars.Bars)
        {
            bar.Size = config.BinSize;
            bar.Position += config.BinSize / 2.0; // Center on bin
        }

        plot.Title(config.Title);
        plot.XLabel(config.XAxisLabel);
        plot.YLabel(config.YAxisLabel);

        // Concentration ticks use scientific notation, e.g. 1234567 shows as "1.2E+6"; all other
        // units use default labels.
        plot.Axes.Left.TickGenerator = config.UnitType != HistogramUnitType.Concentration_pPerMl
            ? new NumericAutomatic()
            : new NumericAutomatic { LabelFormatter = value => value.ToString("0.0E+0") };

        plot.Axes.Title.Label.FontName = "Segoe UI";
        plot.Axes.Title.Label.ForeColor = Color.FromHex(_belvoniaDarkBlueGreyHex);
        plot.Axes.Bottom.Label.FontName = "Segoe UI";
        plot.Axes.Bottom.Label.ForeColor = Color.FromHex(_belvoniaDarkBlueGreyHex);
        plot.Axes.Left.Label.FontName = "Segoe UI";
        plot.Axes.Left.Label.ForeColor = Color.FromHex(_belvoniaDarkBlueGreyHex);
        plot.Axes.Bottom.TickLabelStyle.FontName = "Segoe UI";
        plot.Axes.Left.TickLabelStyle.FontName = "Segoe UI";

        plot.Legend.IsVisible = false;

        plot.Axes.Bottom.FrameLineStyle.IsVisible = false;
        plot.Axes.Left.FrameLineStyle.IsVisible = false;
        plot.Axes.Top.FrameLineStyle.IsVisible = false;
        plot.Axes.Right.FrameLineStyle.IsVisible = false;
        plot.Grid.MajorLineColor = Colors.LightGray;

        plot.Axes.AutoScale();

        // Autoscaling can pad the Y range below zero; only the bottom is raised to 0, e.g. -5
        // becomes 0, and the other limits stay unchanged.
        var limits = plot.Axes.GetLimits();
        if (limits.Bottom < 0)
        {
            plot.Axes.SetLimits(limits.Left, limits.Right, 0, limits.Top);
        }

        var image = plot.GetImage(widthPx, heightPx);
        // The 100 is the quality argument passed along with the BMP format.
        return image.GetImageBytes(ImageFormat.Bmp, 100);
    }
}
