/*
 * Computes descriptive statistics over query sources: least-squares gradient, residual and total
 * sums of squares, R², sample standard deviation, a histogram-based mode interval, median, mean,
 * min, max and interpolated percentiles. Caller selectors are rebuilt into new expression trees
 * that share one parameter, so that several selector bodies can be combined into a single lambda
 * and handed to the source's query provider. The mode is computed from bins produced by the
 * injected widget query service. R² is built on the sum-of-squares methods, which in turn reuse
 * the gradient and mean methods, each issuing its own separate queries.
 */
using System.Linq.Expressions;
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public class AggregateQueryService : IAggregateQueryService
{
    /// <summary>
    /// Injected through the constructor and read only by GetMode, which asks it for histogram bins.
    /// </summary>
    private IWidgetQueryService _histogramQueryService;

    public AggregateQueryService(IWidgetQueryService histogramQueryService)
    {
        _histogramQueryService = histogramQueryService;
    }

    /// <summary>
    /// Least-squares slope Σ(x−x̄)(y−ȳ) / Σ(x−x̄)²; for example points (1,2),(2,4),(3,6) give x̄=2,
    /// ȳ=4, numerator 2+0+2=4, denominator 1+0+1=2, gradient 2. An empty source returns NaN, and if
    /// every x is equal the denominator is 0, so the IEEE division gives NaN or an infinity.
    /// </summary>
    public double GetLineOfBestFitGradient<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector)
    {
        if (entities.Count() == 0) return double.NaN;

        var entityParameter = Expression.Parameter(typeof(TEntityType), "e");

        // The two bodies are later joined in one lambda, so both must reference the same
        // parameter; otherwise the new lambda would contain parameters it does not declare.
        xAxisSelector = _replaceParameter(xAxisSelector, xAxisSelector.Parameters[0], entityParameter);
        yAxisSelector = _replaceParameter(yAxisSelector, yAxisSelector.Parameters[0], entityParameter);

        var xAxisValues = entities.Select(xAxisSelector);
        var yAxisValues = entities.Select(yAxisSelector);

        var xAxisAverage = xAxisValues.Average();
        var yAxisAverage = yAxisValues.Average();

        // The averages are embedded as constants, so each of the two sums below runs as its own
        // query after the averages have been fetched.
        var sumOfXYProductSelector = Expression.Lambda<Func<TEntityType, double>>(
            Expression.Multiply(
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage)),
                Expression.Subtract(yAxisSelector.Body, Expression.Constant(yAxisAverage))
            ),
            entityParameter
        );

        var sumOfXsSquaredSelector = Expression.Lambda<Func<TEntityType, double>>(
            Expression.Multiply(
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage)),
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage))
            ),
            entityParameter
        );

        var sumOfXYProduct = entities.Select(sumOfXYProductSelector).Sum();
        var sumOfXsSquared = entities.Select(sumOfXsSquaredSelector).Sum();

        return sumOfXYProduct / sumOfXsSquared;
    }

    /// <summary>
    /// In-memory overload whose selectors also receive the element's position, as passed by Select
    /// with an index. The source is enumerated several times (count, two averages, two sums), so it
    /// must yield the same elements in the same order on every pass for x and y to pair up.
    /// </summary>
    public double GetLineOfBestFitGradient<TEntityType>(IEnumerable<TEntityType> entities,
        Expression<Func<TEntityType, int, double>> xAxisSelector,
        Expression<Func<TEntityType, int, double>> yAxisSelector)
    {
        if (entities.Count() == 0) return double.NaN;

        var entityParameter = Expression.Parameter(typeof(TEntityType), "e");
        var indexParameter = Expression.Parameter(typeof(int), "i");

        xAxisSelector = _replaceParameter(xAxisSelector, xAxisSelector.Parameters[0], entityParameter);
        yAxisSelector = _replaceParameter(yAxisSelector, yAxisSelector.Parameters[0], entityParameter);
        // Both the entity and index parameters are rebound, so the combined lambdas declare
        // exactly the two parameters their bodies use.
        xAxisSelector = _replaceParameter(xAxisSelector, xAxisSelector.Parameters[1], indexParameter);
        yAxisSelector = _replaceParameter(yAxisSelector, yAxisSelector.Parameters[1], indexParameter);

        var xAxisValues = entities.Select(xAxisSelector.Compile());
        var yAxisValues = entities.Select(yAxisSelector.Compile());

        var xAxisAverage = xAxisValues.ToList().Average();
        var yAxisAverage = yAxisValues.ToList().Average();

        var sumOfXYProductSelector = Expression.Lambda<Func<TEntityType, int, double>>(
            Expression.Multiply(
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage)),
                Expression.Subtract(yAxisSelector.Body, Expression.Constant(yAxisAverage))
            ),
            entityParameter, indexParameter
        );

        var sumOfXsSquaredSelector = Expression.Lambda<Func<TEntityType, int, double>>(
            Expression.Multiply(
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage)),
                Expression.Subtract(xAxisSelector.Body, Expression.Constant(xAxisAverage))
            ),
            entityParameter, indexParameter
        );

        var sumOfXYProduct = entities.Select(sumOfXYProductSelector.Compile()).ToList().Sum();
        var sumOfXsSquared = entities.Select(sumOfXsSquaredSelector.Compile()).ToList().Sum();

        return sumOfXYProduct / sumOfXsSquared;
    }

    /// <summary>
    /// Sample standard deviation with an n−1 denominator, hence NaN below two items; values 2,4,6
    /// have mean 4, squared deviations 4+0+4=8, 8/2=4, result 2.
    /// </summary>
    public double GetStandardDeviation<EntityType>(IQueryable<EntityType> entities,
        Expression<Func<EntityType, double>> propertySelector)
    {
        var count = entities.Count();
        if (count < 2) return double.NaN;

        var mean = entities.Average(propertySelector);

        return Math.Sqrt(entities.Select(propertySelector).Select(p => Math.Pow(p - mean, 2))
            .Sum() / (count - 1));
    }

    public ContinuousModeInterval GetMode<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector,
        double binSize)
    {
        var histogramBins = _histogramQueryService
            .CreateHistogramQuery(entities, propertySelector, binSize).ToList();

        // With no bins, both the centre and half width are NaN.
        if (histogramBins.Count == 0) return new ContinuousModeInterval(double.NaN, double.NaN);

        var maxBinValue = histogramBins.Max(b => b.BinValue);

        // Among the bins tied at the highest count, sorted by start, subtracting each bin's rank
        // from its bin number gives adjacent bins the same key, so groups are runs of touching
        // bins. With binSize 10 and tied starts 10, 20, 50: keys 1−0=1, 2−1=1, 5−2=3. The longest
        // run wins, and ties go to the lowest key, here {10,20}.
        var groupedBins = histogramBins
            .Where(b => b.BinValue == maxBinValue)
            .OrderBy(b => b.BinStart)
            .Select((b, i) => new { Key = Math.Round(b.BinStart / binSize) - i, Bin = b })
            .GroupBy(b => b.Key, g => g.Bin)
            .ToList()
            .OrderByDescending(g => g.Count())
            .ThenBy(g => g.Key)
            .First();

        var minBinStart = groupedBins.Min(b => b.BinStart);
        var maxBinEnd = groupedBins.Max(b => b.BinStart + binSize);

        // First argument is the run's midpoint, second its half width; run 10 to 30 gives 20 and
        // 10.
        return new ContinuousModeInterval(minBinStart + ((maxBinEnd - minBinStart) / 2), (maxBinEnd - minBinStart) / 2);
    }

    /// <summary>
    /// Odd counts take the middle element; even counts average the two middle ones, e.g. count 4
    /// reads positions 1 and 2. Each read is a separate query over the same ordering.
    /// </summary>
    public double GetMedian<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector)
    {
        var orderedEntities = entities.OrderBy(propertySelector);

        var count = orderedEntities.Count();

        if (count == 0) return double.NaN;

        if (count % 2 == 1)
        {
            return orderedEntities.Skip(count / 2).Take(1).Select(propertySelector).Single();
        }

        var leftAverage = orderedEntities.Skip(count / 2 - 1).Take(1).Select(propertySelector).Single();
        var rightAverage = orderedEntities.Skip(count / 2).Take(1).Select(propertySelector).Single();

        return (leftAverage + rightAverage) / 2;
    }

    public double GetMean<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector)
    {
        // Returning NaN avoids aggregating an empty sequence, which for non-nullable double throws
        // rather than yielding a value.
        if (!entities.Any()) return double.NaN;

        return entities.Average(propertySelector);
    }

    public double GetMin<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector)
    {
        if (!entities.Any())
        {
            return double.NaN;
        }

        return entities.Min(propertySelector);
    }

    public double GetMax<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector)
    {
        if (!entities.Any())
        {
            return double.NaN;
        }

        return entities.Max(propertySelector);
    }

    public double GetResidualSumOfSquares<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector)
    {
        // Intercept follows from the fitted line passing through (x̄, ȳ): b = ȳ − m·x̄.
        var gradient = GetLineOfBestFitGradient(entities, xAxisSelector, yAxisSelector);
        var intercept = GetMean(entities, yAxisSelector) - gradient * GetMean(entities, xAxisSelector);

        return _projectToXY(entities, xAxisSelector, yAxisSelector).Sum(xy => Math.Pow((xy.Y - (gradient * xy.X + intercept)), 2));
    }
    
    public double GetTotalSumOfSquares<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> yAxisSelector)
    {
        var mean = GetMean(entities, yAxisSelector);

        // An empty source gives a NaN mean but a sum of 0, since there are no terms.
        return entities.Select(yAxisSelector).Sum(y => Math.Pow(y - mean, 2));
    }

    public double GetRSquare<TEntityType>(IQueryable<TEntityType> entities, Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector)
    {
        // A perfect fit has a residual sum of 0 and scores 1; if every y is equal the total sum is
        // 0 and the ratio is not finite.
        return 1-(GetResidualSumOfSquares(entities, xAxisSelector, yAxisSelector) / GetTotalSumOfSquares(entities, yAxisSelector));
    }

    /// <summary>
    /// Built inside an expression tree by _projectToXY, which finds this constructor by reflection;
    /// its (double, double) signature must stay, or the lookup returns null and building the
    /// expression fails.
    /// </summary>
    private class XY
    {
        public XY(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    private IQueryable<XY> _projectToXY<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> xAxisSelector, Expression<Func<TEntityType, double>> yAxisSelector)
    {
        var entityParameter = Expression.Parameter(typeof(TEntityType), "e");

        xAxisSelector = _replaceParameter(xAxisSelector, xAxisSelector.Parameters[0], entityParameter);
        yAxisSelector = _replaceParameter(yAxisSelector, yAxisSelector.Parameters[0], entityParameter);

        var xyProjector = Expression.Lambda<Func<TEntityType, XY>>(
            Expression.New(
                typeof(XY).GetConstructor(new[] { typeof(double), typeof(double) })!,
                xAxisSelector.Body,
                yAxisSelector.Body
            ),
            entityParameter
        );

        return entities.Select(xyProjector);
    }

    /// <summary>
    /// Passes the old and new parameter to ReplaceExpressionVisitor and casts the visited tree back
    /// to the caller's lambda type, so typed Parameters and Body remain usable.
    /// </summary>
    private static TLambda _replaceParameter<TLambda>(
        TLambda selector,
        ParameterExpression oldParameter,
        ParameterExpression newParameter) where TLambda : LambdaExpression
        => (TLambda)new ReplaceExpressionVisitor(oldParameter, newParameter).Visit(selector);

    // Returns (lowerIndex, upperIndex, weight) for the given fractional index.
    private static (int Lower, int Upper, double Weight) _percentilePosition(int count, double percentile)
    {
        // For count 5 and percentile 0.3: position 1.2, lower 1, upper 2, weight 0.2.
        var position = (count - 1) * percentile;
        int lower = (int)Math.Floor(position);
        return (lower, (int)Math.Ceiling(position), position - lower);
    }

    // Linear interpolation method (Excel/NumPy type 7) over an already-sorted list.
    public static double PercentileOf(IReadOnlyList<double> sortedValues, double percentile)
    {
        // Expects a percentile from 0 to 1; outside that range the computed indices fall outside
        // the list. Sorted [10,20,30,40,50] at 0.3 gives 20 + 0.2·(30−20) = 22.
        if (sortedValues.Count == 0) return double.NaN;
        var (lower, upper, weight) = _percentilePosition(sortedValues.Count, percentile);
        return sortedValues[lower] + weight * (sortedValues[upper] - sortedValues[lower]);
    }

    public double GetPercentile<TEntityType>(IQueryable<TEntityType> entities,
        Expression<Func<TEntityType, double>> propertySelector, double percentile)
    {
        // Sorting happens in the query; the count and each ElementAt read are separate queries
        // against this ordered projection.
        var sortedValues = entities.OrderBy(propertySelector).Select(propertySelector);
        int count = sortedValues.Count();
        if (count == 0) return double.NaN;

        var (lower, upper, weight) = _percentilePosition(count, percentile);
        double lowerValue = sortedValues.ElementAt(lower);
        // When the position is whole, upper equals lower, so the second fetch is skipped and
        // weight is 0.
        double upperValue = upper == lower ? lowerValue : sortedValues.ElementAt(upper);
        return lowerValue + weight * (upperValue - lowerValue);
    }
}
