/*
 * Splits a summary widget's items into pages of at most seven text lines and exposes the current
 * page and navigation commands for binding. Non-recording groups are paged first and recording
 * groups after, so the two kinds never share a page. The page list is rebuilt in the constructor
 * and whenever the base class reports replaced summary groups. Every page change refills PageItems
 * and raises notifications for the three navigation flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Widget;
using GUI.Services;
using ReactiveUI;

namespace GUI.ViewModels.ProjectSection;

using GUI.ViewModels.MainSection;
using System.Collections.ObjectModel;

public class DetailsWidgetViewModel : SummaryWidgetViewModel
{
    private readonly int _linesPerPage;
    private List<List<SummaryItem>> _pages;
    private int _pageIndex;

    public DetailsWidgetViewModel(
        ISummaryWidgetContext widgetContext,
        string title,
        SynchronizationContext uiSynchronizationContext,
        IClipboardService clipboardService) : base(widgetContext, title, uiSynchronizationContext, clipboardService)
    {
        _linesPerPage = 7;
        _pages = [[]];
        PageItems = new ObservableCollection<SummaryItem>();
        NextPageCommand = ReactiveCommand.Create(_goToNextPage);
        PreviousPageCommand = ReactiveCommand.Create(_goToPreviousPage);

        // Builds seven rows whose texts are single non-breaking spaces, one per line of page
        // capacity.
        PageHeightRows = Enumerable.Range(0, _linesPerPage)
            .Select(_ => new SummaryItem("\u00A0", "\u00A0", PhysicalUnits.ParticlesPerMilliliter))
            .ToList();

        _pages = _createPages();
        _showPage();
    }

    public ObservableCollection<SummaryItem> PageItems { get; }
    public IReadOnlyList<SummaryItem> PageHeightRows { get; }
    public ICommand NextPageCommand { get; }
    public ICommand PreviousPageCommand { get; }
    public bool HasMultiplePages => _pageCount > 1;
    public bool CanGoToPreviousPage => _shownPageIndex > 0;
    public bool CanGoToNextPage => _shownPageIndex < _pageCount - 1;

    private int _pageCount => _pages.Count;
    /// <summary>
    /// Clamps the stored index to the last page, so an index left over from a longer page list
    /// still shows a valid page.
    /// </summary>
    private int _shownPageIndex => Math.Min(_pageIndex, _pageCount - 1);
    /// <summary>
    /// True when the first page has items. _createPages returns a single empty page when there are
    /// none.
    /// </summary>
    private bool _hasItems => _pages[0].Count > 0;

    protected override void OnSummaryGroupsReplaced()
    {
        _pages = _createPages();

        // The clamped index is stored only when there are items. With no items, the old index is
        // kept and can come back into use if a later rebuild yields enough pages.
        if (_hasItems)
        {
            _pageIndex = _shownPageIndex;
        }

        _showPage();
    }

    private List<List<SummaryItem>> _createPages()
    {
        var nonRecordingItems = SummaryGroups
            .Where(group => !group.ListsRecordings)
            .SelectMany(group => group.Items);

        var recordingItems = SummaryGroups
            .Where(group => group.ListsRecordings)
            .SelectMany(group => group.Items);

        var pages = _chunkByLines(nonRecordingItems)
            .Concat(_chunkByLines(recordingItems))
            .ToList();

        // Returns one empty page rather than none, so _pages[0] and the shown index always stay
        // valid.
        return pages.Count > 0 ? pages : [[]];
    }

    /// <summary>
    /// An item's line count is the largest newline count among its three texts, plus one. For
    /// example, a title "A\nB" with one-line entries counts 2.
    /// </summary>
    private static int _lineCount(SummaryItem item) => new[]
    {
        item.Title,
        item.PrimaryEntry,
        item.SecondaryEntry ?? string.Empty
    }.Max(text => text.Count(character => character == '\n') + 1);

    private List<List<SummaryItem>> _chunkByLines(IEnumerable<SummaryItem> items)
    {
        var pages = new List<List<SummaryItem>>();
        var currentPage = new List<SummaryItem>();
        var currentPageLineCount = 0;

        foreach (var item in items)
        {
            var itemLineCount = _lineCount(item);

            // A new page starts when the item would push the total past seven lines, but a page is
            // never left empty, so an item taller than seven lines gets a page to itself. For
            // example, items of 3, 3 and 2 lines give pages [3,3] and [2].
            if (currentPage.Count > 0 && currentPageLineCount + itemLineCount > _linesPerPage)
            {
                pages.Add(currentPage);
                currentPage = [];
                currentPageLineCount = 0;
            }

            currentPage.Add(item);
            currentPageLineCount += itemLineCount;
        }

        if (currentPage.Count > 0)
        {
            pages.Add(currentPage);
        }

        return pages;
    }

    private void _goToNextPage()
    {
        if (!CanGoToNextPage)
        {
            return;
        }

        // Steps from the clamped index, not the raw field, so a stale large index moves relative
        // to the page actually shown.
        _pageIndex = _shownPageIndex + 1;
        _showPage();
    }

    private void _goToPreviousPage()
    {
        if (!CanGoToPreviousPage)
        {
            return;
        }

        _pageIndex = _shownPageIndex - 1;
        _showPage();
    }

    private void _showPage()
    {
        // The same collection is cleared and refilled instead of replaced, so bindings to
        // PageItems stay attached.
        PageItems.Clear();

        foreach (var item in _pages[_shownPageIndex])
        {
            PageItems.Add(item);
        }

        RaisePropertyChanged(nameof(HasMultiplePages));
        RaisePropertyChanged(nameof(CanGoToPreviousPage));
        RaisePropertyChanged(nameof(CanGoToNextPage));
    }
}
