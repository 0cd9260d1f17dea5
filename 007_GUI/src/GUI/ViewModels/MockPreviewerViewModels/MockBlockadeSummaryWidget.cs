/*
 * Provides an unchanging, empty blockade summary widget. It has no blockades, zero page values, a
 * null context and null page display text. Its next, previous and export buttons and its sort
 * toggle all wrap commands that do nothing. Nothing here changes after construction, so no change
 * notice is ever needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WellaRia.Other.Widgets;
using System.Windows.Input;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockBlockadeSummaryWidget : IBlockadeSummaryWidgetViewModel
{
    public IReadOnlyList<BlockadeSummary> Blockades { get; } = Array.Empty<BlockadeSummary>();
    public int PageNumber { get; }
    public bool ContainsParticleData { get; }
    public ICommand ToggleSortingOrder { get; } = ReactiveCommand.Create(() => { });
    /// <summary>
    /// Each paging button is built from a do-nothing command, two null arguments and a short
    /// string, passed to ButtonViewModel as given.
    /// </summary>
    public IButtonViewModel NextPageButton { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, ">", null);
    public IButtonViewModel PreviousPageButton { get; } = new ButtonViewModel(ReactiveCommand.Create(() => {}), null, "<", null);
    public IButtonViewModel ExportCsvButton { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Export", null);

    public MockBlockadeSummaryWidget()
    {
    }

    public IWidgetContext WidgetContext { get; }
    public int TotalPages { get; }
    public string PageNumberDisplay { get; }
    public bool IsFirstPage { get; }
    public bool IsLastPage { get; }
    /// <summary>
    /// Both accessors discard the handler, so subscribing or unsubscribing has no effect and no
    /// handler is ever called.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
    public void Dispose()
    {
    }
}
