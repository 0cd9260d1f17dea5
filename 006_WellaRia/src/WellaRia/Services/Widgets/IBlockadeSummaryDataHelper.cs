/*
 * Supplies metadata, one page of blockade summaries, and a total page count for a project item
 * under a given configuration, so a caller can page through the summaries and export them.
 */
using WellaRia.Other.Widgets;
using WellaRia.ValueObjects;

namespace WellaRia.Services.Widgets;

public interface IBlockadeSummaryDataHelper
{
    BlockadeSummaryMetaData GetBlockadeSummaryMetaData(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration blockadeSummaryConfiguration);
    IEnumerable<BlockadeSummary> GetBlockadeSummaryPage(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration blockadeSummaryConfiguration);
    int GetTotalPageCount(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration particleSummaryConfiguration);
}
