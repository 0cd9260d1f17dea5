/*
 * Checks that GetPageFromBlockades sorts an in-memory set of five blockades by the expression
 * QueryExpressionService builds for the chosen property, in the chosen direction, and returns the
 * requested page of three.
 */
using IdsInfrastructure.Services.Repositories.QueryServices;
using WellaRia.Entities.SelectionCriteria;
using static Domain.Tests.DomainTestData;

namespace Domain.Tests;

/// <summary>A page of the blockade summary is ordered by the property the widget asks for.</summary>
public class BlockadeSummaryOrderingTests
{
    /// <summary>
    /// Ids 1 to 5 have magnitudes 0.3, 0.1, 0.5, 0.2, 0.4 and baselines 10, 12, 11, 13, 9, so
    /// ascending magnitude gives pages 2, 4, 1 and 5, 3, and ascending baseline starts 5, 1, 3;
    /// start times grow with the id.
    /// </summary>
    private static readonly WellaRia.Entities.Recordings.Blockade[] _blockades =
    [
        Blockade(1, 10, 0.3), Blockade(2, 12, 0.1), Blockade(3, 11, 0.5), Blockade(4, 13, 0.2), Blockade(5, 9, 0.4),
    ];

    [Theory]
    [InlineData(PredicateProperty.BlockadeMagnitude_nA, true, 0, new ulong[] { 2, 4, 1 })]
    [InlineData(PredicateProperty.BlockadeMagnitude_nA, true, 1, new ulong[] { 5, 3 })]
    [InlineData(PredicateProperty.BlockadeMagnitude_nA, false, 0, new ulong[] { 3, 5, 1 })]
    [InlineData(PredicateProperty.BlockadeBaseline_nA, true, 0, new ulong[] { 5, 1, 3 })]
    [InlineData(PredicateProperty.ParticleStartTime_s, false, 0, new ulong[] { 5, 4, 3 })]
    public void Page_HoldsTheBlockadesInTheAskedOrder(PredicateProperty orderedProperty, bool ascending, int pageIndex, ulong[] expectedIds)
    {
        var orderBy = new QueryExpressionService().GetBlockadePropertyExpression(orderedProperty, 250_000);

        var page = new BlockadeQueryService(null!, null!, null!, null!)
            .GetPageFromBlockades(_blockades.AsQueryable(), pageIndex, 3, orderBy, ascending);

        Assert.Equal(expectedIds, page.Select(b => b.Id));
    }
}
