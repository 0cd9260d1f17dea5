/*
 * Each statistic takes the entities plus selector expressions naming the property to use.
 * Selectors are expression trees, which an IQueryable provider can translate instead of running
 * them in memory.
 */
using System.Linq.Expressions;
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

/// <summary>
/// Aggregates (mean, spread, mode, percentiles, line fits) of a property over a query.
/// </summary>
public interface IAggregateQueryService
{
    double GetLineOfBestFitGradient<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector);
    /// <summary>
    /// This overload works on an in-memory sequence, and its selectors also receive each element's
    /// position in that sequence.
    /// </summary>
    double GetLineOfBestFitGradient<TEntityType>(IEnumerable<TEntityType> entities,
        Expression<Func<TEntityType, int, double>> xAxisSelector, Expression<Func<TEntityType, int, double>> yAxisSelector);
    double GetStandardDeviation<EntityType>(IQueryable<EntityType> entities, Expression<Func<EntityType, double>> propertySelector);
    /// <summary>
    /// The mode of a continuous property is returned as an interval, and binSize is passed to
    /// choose the binning.
    /// </summary>
    ContinuousModeInterval GetMode<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector, double binSize);
    double GetMedian<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> propertySelector);
    double GetMean<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> propertySelector);
    double GetMin<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> propertySelector);
    double GetMax<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> propertySelector);
    /// <summary>
    /// Under the usual definition, R² = 1 − residual / total sum of squares; for example, 2 and 10
    /// give 0.8. The three methods share the same selectors.
    /// </summary>
    double GetResidualSumOfSquares<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector);
    double GetTotalSumOfSquares<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> yAxisSelector);
    double GetRSquare<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector);
    double GetPercentile<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector, double percentile);
}
