/*
 * Builds generic histogram and scatter-plot queries from any entity query, and looks up the stored
 * graph configs of a project item.
 */
using System.Linq.Expressions;
using WellaRia.Entities.Recordings;
using WellaRia.Entities;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IWidgetQueryService
{
	/// <summary>
	/// The selectors are expression trees rather than delegates, so they can be composed into the
	/// IQueryable and translated by its provider.
	/// </summary>
	IQueryable<HistogramBin> CreateHistogramQuery<EntityType>(IQueryable<EntityType> existingQuery, Expression<Func<EntityType, double>> xAxisSelector, double binSize);
	IQueryable<ScatterPlotPoint> CreateScatterPlotQuery<EntityType>(IQueryable<EntityType> existingQuery, Expression<Func<EntityType, double>> xAxisSelector, Expression<Func<EntityType, double>> yAxisSelector);
	IQueryable<ProjectItemGraphConfig> GetGraphConfigFromProjectItem(IProjectItem projectItem);
}
