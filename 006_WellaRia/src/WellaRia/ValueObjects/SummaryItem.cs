/*
 * Immutable row of a summary: a title, a primary text, optional secondary text and a unit, all
 * fixed at construction.
 */
namespace WellaRia.ValueObjects;

public class SummaryItem
{
    public string Title { get; }
    public string PrimaryEntry { get; }
    public string? SecondaryEntry { get; }
    public PhysicalUnits? Unit { get; }

    public SummaryItem(string title, string primaryEntry, PhysicalUnits unit, string? secondaryEntry = null)
    {
        Title = title;
        PrimaryEntry = primaryEntry;
        Unit = unit;
        SecondaryEntry = secondaryEntry;
    }
}
