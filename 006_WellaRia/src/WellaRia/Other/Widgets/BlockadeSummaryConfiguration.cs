using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Other.Widgets;

/// <summary>
/// This is a mutable struct, so a copy, such as one returned from a property, gets its own
/// CurrentPageIndex and ordering. Changes to the copy are lost unless it is assigned back.
/// </summary>
public struct BlockadeSummaryConfiguration
{
    #region Constructor
    public BlockadeSummaryConfiguration(int initialPageIndex, int pageSize, PredicateProperty initialOrderedProperty, bool orderAscending)
    {
        CurrentPageIndex = initialPageIndex;
        PageSize = pageSize;
        OrderedProperty = initialOrderedProperty;
        OrderAscending = orderAscending;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Current page index when paginating through <see cref="BlockadeSummary"/> collection.
    /// </summary>
    public int CurrentPageIndex { get; set; }

    /// <summary>
    /// Gets the page size.
    /// </summary>
    public readonly int PageSize { get; }

    /// <summary>
    /// Gets or sets the ordered property.
    /// </summary>
    public PredicateProperty OrderedProperty { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [order ascending].
    /// </summary>
    public bool OrderAscending { get; set; }
    #endregion
}
