/*
 * Presents one page of blockade summaries from a BlockadeSummaryWidgetContext, together with
 * paging state, paging and export buttons, and a command that changes the sort column. Every
 * derived property reads the context on each access. When the context raises WidgetContextUpdated,
 * the handler raises PropertyChanged for each of them so that bindings read them again. The sort
 * command maps a column heading string to a PredicateProperty and passes it to
 * ChangeBlockadeSummaryOrderingAction. Dispose removes the context subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Application.Services.Actions.WidgetActions;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.MainSection;

public class BlockadeSummaryWidgetViewModel : IBlockadeSummaryWidgetViewModel
{
    private readonly ChangeBlockadeSummaryOrderingAction _changeBlockadeSummaryOrderingAction;
    private readonly BlockadeSummaryWidgetContext _blockadeSummaryWidgetContext;
    private readonly IProjectItemHandleService _projectItemHandleService;

    /// <summary>
    /// Raises one notification per context-derived property, because none of them caches a value. A
    /// new property that reads the context must be added here, or the view will show stale values.
    /// </summary>
    private void _widgetContextUpdatedEventHandler(object? sender, EventArgs e)
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Blockades)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(PageNumber)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ContainsParticleData)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(TotalPages)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(PageNumberDisplay)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsFirstPage)));
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsLastPage)));
    }
    
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Evaluated on each get, so the view only sees a new page after a notification makes it read
    /// this again.
    /// </summary>
    public IReadOnlyList<BlockadeSummary> Blockades => _blockadeSummaryWidgetContext.GetCurrentPage();
    public ICommand ToggleSortingOrder { get; }
    public IButtonViewModel NextPageButton { get; }
    public IButtonViewModel PreviousPageButton { get; }
    public IButtonViewModel ExportCsvButton { get; }
    /// <summary>
    /// CurrentPageIndex is zero-based and the displayed number is one-based: index 0 shows as page
    /// 1.
    /// </summary>
    public int PageNumber => _blockadeSummaryWidgetContext.BlockadeSummaryConfiguration.CurrentPageIndex + 1;
    /// <summary>
    /// True when at least one project item in the context resolves to a CalibratedMeasurement or a
    /// MeasurementSubset. Every handle is resolved again on each get.
    /// </summary>
    public bool ContainsParticleData => _blockadeSummaryWidgetContext.ProjectItemsInContext.Any(h => _projectItemHandleService.ResolveHandle(h) is CalibratedMeasurement or MeasurementSubset);
    public int TotalPages => _blockadeSummaryWidgetContext.GetTotalPageCount();
    /// <summary>
    /// For example, index 2 with 5 pages displays as "3 / 5".
    /// </summary>
    public string PageNumberDisplay => $"{PageNumber} / {TotalPages}";
    public bool IsFirstPage => _blockadeSummaryWidgetContext.BlockadeSummaryConfiguration.CurrentPageIndex == 0;
    /// <summary>
    /// Uses &gt;= so an index at or past the last page counts as last. With zero pages, TotalPages
    /// - 1 is -1, so index 0 is both first and last, and the display reads "1 / 0".
    /// </summary>
    public bool IsLastPage => _blockadeSummaryWidgetContext.BlockadeSummaryConfiguration.CurrentPageIndex >= TotalPages - 1;
    
    public IWidgetContext WidgetContext => _blockadeSummaryWidgetContext;


    public BlockadeSummaryWidgetViewModel(
        IProjectItemHandleService projectItemHandleService,
        BlockadeSummaryWidgetContext blockadeSummaryWidgetContext,
        IButtonViewModel prevPageButtonViewModel,
        IButtonViewModel nextPageButtonViewModel,
        IButtonViewModel exportCsvButtonViewModel,
        ChangeBlockadeSummaryOrderingAction changeBlockadeSummaryOrderingAction)
    {
        _projectItemHandleService = projectItemHandleService;
        _changeBlockadeSummaryOrderingAction = changeBlockadeSummaryOrderingAction;
        _blockadeSummaryWidgetContext = blockadeSummaryWidgetContext;
        // Released in Dispose; until then the context holds a reference to this view model through
        // the handler.
        _blockadeSummaryWidgetContext.WidgetContextUpdated += _widgetContextUpdatedEventHandler;

        NextPageButton = nextPageButtonViewModel;
        PreviousPageButton = prevPageButtonViewModel;
        ExportCsvButton = exportCsvButtonViewModel;

        // The command parameter is the column heading text supplied by the view.
        ToggleSortingOrder = ReactiveCommand.Create<string>(_changeOrdering);
    }

    private void _changeOrdering(string orderingName)
    {
        // Matching is exact and case-sensitive, and any other string throws ArgumentException. For
        // example, "Duration (ms)" maps to ParticleDwellTime_ms.
        var blockadeSummaryOrderingType = orderingName switch
        {
            "Baseline Current (nA)" => PredicateProperty.BlockadeBaseline_nA,
            "Blockade Magnitude (nA)" => PredicateProperty.BlockadeMagnitude_nA,
            "RMS (nA)" => PredicateProperty.ParticleBlockadeAverageNoise_nA,
            "FWHM (ms)" => PredicateProperty.ParticleFWHM_ms,
            "FWQM (ms)" => PredicateProperty.ParticleFWQM_ms,
            "Duration (ms)" => PredicateProperty.ParticleDwellTime_ms,
            "Particle Diameter (nm)" => PredicateProperty.ParticleDiameter_nM,
            "Particle Volume (nm3)" => PredicateProperty.ParticleVolume_nMCubed,
            "Particle Zeta (mV)" => PredicateProperty.ParticleCharge_mV,
            _ => throw new ArgumentException("Unknown ordering name: " + orderingName)
        };
        // The view model only requests the new ordering; the page contents change when the context
        // later raises WidgetContextUpdated.
        _changeBlockadeSummaryOrderingAction.ChangeOrdering(blockadeSummaryOrderingType);
    }
    
    public void Dispose()
    {
        _blockadeSummaryWidgetContext.WidgetContextUpdated -= _widgetContextUpdatedEventHandler;
    }
}
