using System.Collections.Generic;

namespace WellaRia.ValueObjects;

public class SummaryGroup
{
    /// <summary>
    /// The setter is private, but the list itself stays mutable for callers.
    /// </summary>
    public List<SummaryItem> Items { get; private set; } = new();

    /// <summary>
    /// Indicates whether or not the summary group lists any recordings. If true, the UI
    /// should display an expander arrow so that the user can view the recordings in the
    /// group.
    /// </summary>
    public bool ListsRecordings { get; init; } = false;

    public void AddItem(SummaryItem item) => Items.Add(item);
}
