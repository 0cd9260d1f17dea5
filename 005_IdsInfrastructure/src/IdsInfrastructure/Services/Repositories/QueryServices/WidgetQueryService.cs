/*
 * Builds deferred LINQ queries that turn an existing entity query into chart data: histogram bins
 * and scatter-plot points. Each takes a caller's selector expression and composes a new expression
 * tree from it, so the result stays translatable by the query provider. Graph configurations are
 * looked up per project item through the injected database context.
 */
using System.Linq.Expressions;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Filters;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public class WidgetQueryService : IWidgetQueryService
{
    private readonly LocalIdsDbContext _dbContext;

    public IQueryable<HistogramBin> CreateHistogramQuery<EntityType>(
        IQueryable<EntityType> existingQuery,
        Expression<Func<EntityType, double>> xAxisSelector,
        double binSize)
    {
        // Count and Min both run the query right away. The early return keeps Min from being
        // called on an empty sequence.
        if (existingQuery.Count() == 0)
        {
            return Enumerable.Empty<HistogramBin>().AsQueryable();
        }

        double minimumValue = existingQuery.Min(xAxisSelector);

        double firstBinStart = FirstBinStart(minimumValue, binSize);

        // Builds x => Math.Floor((selector(x) - firstBinStart) / binSize) as a tree so the
        // grouping can be translated. For example, with start 10, size 5 and value 17: floor(1.4)
        // = 1.
        var binExpression =
            Expression.Lambda<Func<EntityType, double>>(
                Expression.Call(
                    typeof(Math).GetMethod("Floor", new[] { typeof(double) })!,
                    Expression.Divide(
                        Expression.Subtract(xAxisSelector.Body, Expression.Constant(firstBinStart)),
                        Expression.Constant(binSize)
                    )
                ),
                xAxisSelector.Parameters
            );

        // Turns each group key back into its bin's lower edge. Key 1 with size 5 and start 10
        // gives 15.
        var historgramQuery = existingQuery.GroupBy(binExpression)
            .Select(g => new HistogramBin(g.Key * binSize + firstBinStart, g.Count()));

        return historgramQuery;
    }

    public static double FirstBinStart(double minimumValue, double binSize)
    {
        // Mod in C# has the same sign as the dividend
        if (minimumValue > binSize)
        {
            // Rounds down to a multiple of binSize. For example, 12 with size 5 gives 12 - 2 = 10.
            return minimumValue - (minimumValue % binSize);
        }
        else
        {
            // For a minimum of 3 and size 5, -3 % 5 is -3, giving 0.
            return minimumValue + (-minimumValue % binSize);
        }
    }

    public IQueryable<ScatterPlotPoint> CreateScatterPlotQuery<EntityType>(
        IQueryable<EntityType> existingQuery,
        Expression<Func<EntityType, double>> xAxisSelector,
        Expression<Func<EntityType, double>> yAxisSelector)
    {
        var parameter = xAxisSelector.Parameters[0];
        // Rebinds the y body to the x selector's parameter so both bodies sit in one lambda with a
        // single parameter.
        var yAxisBody = new ParameterReplacer(yAxisSelector.Parameters[0], parameter)
            .Visit(yAxisSelector.Body);

        var scatterPlotExpression =
            Expression.Lambda<Func<EntityType, ScatterPlotPoint>>(
                Expression.New(typeof(ScatterPlotPoint).GetConstructor(new[] { typeof(double), typeof(double) })!,
                    xAxisSelector.Body, yAxisBody),
                parameter
            );

        return existingQuery.Select(scatterPlotExpression);
    }

    public IQueryable<ProjectItemGraphConfig> GetGraphConfigFromProjectItem(IProjectItem projectItem)
    {
        IQueryable<ProjectItemGraphConfig>? queryable = null;
        switch (projectItem)
        {
            case Recording recording:
                queryable = _dbContext.GraphConfig.Where(g => g.RecordingId == recording.Id);
                break;

            case Measurement measurement:
                queryable = _dbContext.GraphConfig.Where(g => g.MeasurementId == measurement.Id);
                break;

            case CalibratedMeasurement calibratedMeasurement:
                queryable = _dbContext.GraphConfig.Where(g => g.CalibratedMeasurementId == calibratedMeasurement.Id);
                break;

            case MeasurementSubset measurementSubset:
                queryable = _dbContext.GraphConfig.Where(g => g.MeasurementSubsetId == measurementSubset.Id);
                break;
        }

        // Also reached for a null item, since null matches no type pattern.
        if (queryable == null)
        {
            throw new ArgumentException("ProjectItem is not a valid type for a ProjectItemGraphConfig");
        }

        return queryable;
    }

    public WidgetQueryService(LocalIdsDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Leaves _dbContext unset, so only the methods that don't read it are usable.
    /// </summary>
    public WidgetQueryService() { }
}
