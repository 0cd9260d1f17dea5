/*
 * Turns blockade and particle queries into histogram bins, scatter-plot points and automatic
 * bin-size estimates for graph widgets. Most methods take an existing IQueryable plus a
 * configuration and return another IQueryable, so any filtering the caller already applied is
 * kept, and no query runs until the result is enumerated.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IGraphQueryService
{
	IQueryable<ScatterPlotPoint> GetBlockadeFwhmOverBlockadeDurationData(
		IQueryable<Blockade> blockades,
		ScatterPlotConfiguration scatterPlotConfiguration,
		double sampleFrequency_Hz);

	IQueryable<HistogramBin> GetHistogramQuery(
		IQueryable<Blockade> blockades,
		HistogramConfiguration histogramConfiguration,
		double sampleFrequency_Hz);

	IQueryable<HistogramBin> GetHistogramQuery(
		IQueryable<WellaRia.Entities.Measurements.Particle> particles,
		HistogramConfiguration histogramConfiguration,
		double sampleFrequency_Hz);

	/// <summary>
	/// The estimate is nullable, so callers must handle a null result. The particle overload below
	/// takes no sample frequency.
	/// </summary>
	AutomaticBinSizeEstimate? GetAutomaticHistogramBinSize(
		IQueryable<Blockade> blockades,
		HistogramConfiguration histogramConfiguration,
		double sampleFrequency_Hz);

	AutomaticBinSizeEstimate? GetAutomaticHistogramBinSize(
		IQueryable<WellaRia.Entities.Measurements.Particle> particles,
		HistogramConfiguration histogramConfiguration);

	IQueryable<ScatterPlotPoint> GetScatterPlotQuery(
		IQueryable<Blockade> blockades,
		ScatterPlotConfiguration scatterPlotConfiguration,
		double sampleFrequency_Hz);

	/// <summary>
	/// This is the only member that takes both a particle query and a blockade query. It combines
	/// them with the configuration and sample frequency into one point query.
	/// </summary>
	IQueryable<ScatterPlotPoint> GetScatterPlotQuery(
		IQueryable<WellaRia.Entities.Measurements.Particle> particles,
		IQueryable<Blockade> blockades,
		ScatterPlotConfiguration scatterPlotConfiguration,
		double sampleFrequency_Hz);
}
