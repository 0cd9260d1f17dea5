/*
 * Keeps a most-recent-first list of selected graph tabs by listening for tab changes, and reports
 * which still-open graph tab that supports recordings was selected last. The constructor records
 * the current tab straight away, so the list is right even before the first change event. The
 * event handler and the getter share the list under one lock.
 */
using System.Collections.Generic;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;


namespace GUI.Services.Tabs
{
    /// <summary>
    /// To record which are the most recently selected graph tabs.
    /// </summary>
    public class RecentGraphTabs : IRecentGraphTabs
    {
        private readonly ITabDisplayService _tabs;
        private readonly List<TabHandle> _graphTabsMostRecentFirst = new List<TabHandle>();
        private readonly object _lock = new object();

        public RecentGraphTabs(ITabDisplayService tabs)
        {
            _tabs = tabs;
            tabs.CurrentTabChanged += (_, tab) => _noteSelected(tab);
            _noteSelected(tabs.CurrentTab);
        }

        private void _noteSelected(TabHandle? selected)
        {
            if (selected.HasValue is false)
                return;
            var tabHandle = selected.Value;
            if (_tabs.GetTabContext(tabHandle).WidgetContext is not IGraphWidgetContext)
                return;

            lock (_lock)
            {
                // Removing and then inserting at the front keeps each handle in the list only
                // once. With [A, B, C], selecting C gives [C, A, B].
                _graphTabsMostRecentFirst.Remove(tabHandle);
                _graphTabsMostRecentFirst.Insert(0, tabHandle);
            }
        }

        public TabHandle? MostRecentOpenRecordingPlot
        {
            get
            {
                lock (_lock)
                {
                    // defensive coding:
                    _graphTabsMostRecentFirst.RemoveAll(tab => _tabs.IsTabOpen(tab) is false);

                    // return first one with recordings to plot.
                    // (Recordings may have changed since the tab last had focus.)
                    foreach (var tabHandle in _graphTabsMostRecentFirst)
                    {
                        // Recording support is checked now rather than when the tab was noted, so
                        // the first listed tab that qualifies wins. If none qualifies, the result
                        // is null.
                        if (_tabs.GetTabContext(tabHandle).WidgetContext is IGraphWidgetContext { SupportsRecordings: true } graph)
                        {
                            return tabHandle;
                        }
                    }
                    return null;
                }
            }
        }
    }

}
