/*
 * One name and an optional description shown in a project item's summary; HasDescription is false
 * only for a null description, so an empty string still counts as a description.
 */
namespace GUI.ViewModels.ProjectItems
{
    public class ProjectItemSummaryItem
    {
        public string SummaryItemName { get; }
        public string? SummaryItemDescription { get; }
        public bool HasDescription => SummaryItemDescription != null;

        public ProjectItemSummaryItem(string summaryItemName, string? summaryItemDescription = null)
        {
            SummaryItemName = summaryItemName;
            SummaryItemDescription = summaryItemDescription;
        }
    }
}
