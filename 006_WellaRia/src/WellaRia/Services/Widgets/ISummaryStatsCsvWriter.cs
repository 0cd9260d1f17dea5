/*
 * Disposable writer that asynchronously writes a sequence of summary statistics of any element
 * type T.
 */
namespace WellaRia.Services.Widgets
{
    public interface ISummaryStatsCsvWriter : IDisposable
    {
        Task WriteSummaryStatsAsync<T>(IEnumerable<T> recordingSummaryStats);
    }
}
