/*
 * Writes blockade summaries asynchronously; it is IDisposable, so callers dispose it after
 * writing.
 */
using WellaRia.Other.Widgets;

namespace WellaRia.Services.Widgets;

public interface IBlockadeSummaryCsvWriter : IDisposable
{
    Task WriteSummariesAsync(IEnumerable<BlockadeSummary> blockadeSummaries);
}
