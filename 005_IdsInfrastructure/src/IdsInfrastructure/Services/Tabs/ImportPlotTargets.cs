/*
 * Holds one pending target tab per import session; setting again overwrites it, and taking removes
 * it so each stored tab is handed out once.
 */
using System.Collections.Generic;

namespace IdsInfrastructure.Services.Tabs
{
    public class ImportPlotTargets : IImportPlotTargets
    {
        private readonly Dictionary<int, TabHandle> _targetTabsByImportSession = new();
        /// <summary>
        /// Shared by both methods so dictionary reads and writes never overlap across threads.
        /// </summary>
        private readonly object _lock = new();

        public void SetTargetTab(int importSession, TabHandle tab)
        {
            lock (_lock)
            {
                _targetTabsByImportSession[importSession] = tab;
            }
        }

        public bool TryTakeTargetTab(int importSession, out TabHandle tab)
        {
            lock (_lock)
            {
                return _targetTabsByImportSession.Remove(importSession, out tab);
            }
        }
    }
}
