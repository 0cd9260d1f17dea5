/*
 * Specialises the graph widget view model for histograms. It keeps the context with its histogram
 * type to expose HistogramConfiguration, and it raises HistogramConfigurationUpdated after the
 * base class has handled each widget context update.
 */
using System;
using GUI.ViewModels;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using IdsInfrastructure.Services.Widget;
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.WidgetActions;

using IdsInfrastructure.Services.Tabs;

namespace GUI.ViewModels.MainSection;

public class HistogramWidgetViewModel : GraphWidgetViewModel
{
    /// <summary>
    /// The same object passed to the base constructor, kept with its concrete type so
    /// HistogramConfiguration needs no cast.
    /// </summary>
    private HistogramWidgetContext _histogramWidgetContext;
    
    public HistogramWidgetViewModel(
        ITabService tabService,
        HistogramWidgetContext graphWidgetContext,
        IProjectItemGraphCustomisationViewModelFactory projectItemGraphCustomisationViewModelFactory,
        ProjectItemGraphConfigurationService updateGraphConfigsAction,
        GraphEditorViewModel graphEditorViewModel,
        IButtonViewModelFactory buttonViewModelFactory,
        IRenamePlotTitleAction renamePlotTitleAction
    ) : base(tabService, graphWidgetContext, projectItemGraphCustomisationViewModelFactory, updateGraphConfigsAction, graphEditorViewModel, buttonViewModelFactory, renamePlotTitleAction)
    {
        _histogramWidgetContext = graphWidgetContext;
    }
    
    public event EventHandler HistogramConfigurationUpdated;
    
    /// <summary>
    /// Read from the context on each access, so listeners should read it again after
    /// HistogramConfigurationUpdated fires.
    /// </summary>
    public HistogramConfiguration HistogramConfiguration => _histogramWidgetContext.HistogramConfiguration;

    protected override void OnWidgetContextUpdated()
    {
        // The base handling runs first, so listeners to the event see state the base class has
        // already refreshed.
        base.OnWidgetContextUpdated();
        HistogramConfigurationUpdated?.Invoke(this, EventArgs.Empty);
    }
    
}
