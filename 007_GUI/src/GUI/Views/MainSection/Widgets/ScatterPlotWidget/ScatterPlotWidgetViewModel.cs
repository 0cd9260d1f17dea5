/*
 * Specialises the graph widget view model for scatter plots. It keeps the context with its
 * scatter-plot type to expose ScatterPlotConfiguration, and it raises
 * ScatterPlotConfigurationUpdated after the base class has handled each widget context update.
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

public class ScatterPlotWidgetViewModel : GraphWidgetViewModel
{
    /// <summary>
    /// The same object passed to the base constructor, kept with its concrete type so
    /// ScatterPlotConfiguration needs no cast.
    /// </summary>
    private ScatterPlotWidgetContext _scatterPlotWidgetContext;

    public ScatterPlotWidgetViewModel(
        ITabService tabService,
        ScatterPlotWidgetContext scatterPlotWidgetContext,
        IProjectItemGraphCustomisationViewModelFactory colourPickerViewModelFactory,
        ProjectItemGraphConfigurationService graphConfigurationService,
        GraphEditorViewModel graphEditorViewModel,
        IButtonViewModelFactory buttonViewModelFactory,
        IRenamePlotTitleAction renamePlotTitleAction
        ) : base(tabService, scatterPlotWidgetContext, colourPickerViewModelFactory, graphConfigurationService, graphEditorViewModel, buttonViewModelFactory, renamePlotTitleAction)
    {
        _scatterPlotWidgetContext = scatterPlotWidgetContext;
    }
    
    public event EventHandler ScatterPlotConfigurationUpdated;
    
    /// <summary>
    /// Read from the context on each access, so listeners should read it again after
    /// ScatterPlotConfigurationUpdated fires.
    /// </summary>
    public ScatterPlotConfiguration ScatterPlotConfiguration => _scatterPlotWidgetContext.ScatterPlotConfiguration;
    
    protected override void OnWidgetContextUpdated()
    {
        // The base handling runs first, so listeners to the event see state the base class has
        // already refreshed.
        base.OnWidgetContextUpdated();
        ScatterPlotConfigurationUpdated?.Invoke(this, EventArgs.Empty);
    }
}
