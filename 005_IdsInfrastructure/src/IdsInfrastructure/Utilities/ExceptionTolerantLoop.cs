/*
 * Runs an action on every item even when some calls throw, then reports the collected failures
 * once the loop has finished.
 */
using System.Runtime.ExceptionServices;

namespace IdsInfrastructure.Services;

public static class ExceptionTolerantLoop
{
    public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
    {
        List<Exception>? exceptions = null;
        foreach (var item in items)
        {
            try
            {
                action(item);
            }
            catch (Exception ex)
            {
                (exceptions ??= []).Add(ex);
            }
        }

        // A single failure is rethrown with its original stack trace kept, and two or more are
        // wrapped in an AggregateException.
        switch (exceptions?.Count)
        {
            case null or 0:
                break;
            case 1:
                ExceptionDispatchInfo.Throw(exceptions[0]);
                break;
            default:
                throw new AggregateException(exceptions);
        }
    }
}
