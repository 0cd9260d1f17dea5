/*
 * Links a graph widget's context to its view. It copies the context's graph data, reloads that
 * data when the context signals an update, and then raises GraphDataUpdated. It also owns a graph
 * editor pane whose visibility is exposed as PaneIsVisible, and tab changes are routed to that
 * pane so it hides when another tab's widget is shown. The full constructor subscribes to the
 * context and the tab service, and Dispose removes both handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.WidgetActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.MainSection;

public class GraphWidgetViewModel : IWidgetViewModel
{
    private IGraphWidgetContext _graphWidgetContext;

    private IRenamePlotTitleAction _renamePlotTitleAction;

    private ITabService _tabService;
    
    private readonly GraphEditorPane _graphEditorPane;

    public IWidgetContext WidgetContext => _graphWidgetContext;

    public GraphWidgetViewModel(string plotTitle, string xAxisLabel, string yAxisLabel)
    {
        // Builds an instance with no context, action, tab service or buttons. Only an empty data
        // list and a pane with no own context exist.
        _graphEditorPane = new GraphEditorPane(null);
        ProjectItemGraphData = new();

        _graphWidgetContext = null;
        _renamePlotTitleAction = null;
        _tabService = null;
        GraphEditorViewModel = null;
        ToggleGraphEditorButtonViewModel = null;
    }
    
    public GraphWidgetViewModel(ITabService tabService, IGraphWidgetContext graphWidgetContext,
        IProjectItemGraphCustomisationViewModelFactory projectItemGraphCustomisationViewModelFactory,
        ProjectItemGraphConfigurationService graphConfigurationService, GraphEditorViewModel graphEditorViewModel,
        IButtonViewModelFactory buttonViewModelFactory, IRenamePlotTitleAction renamePlotTitleTitleAction)
    {
        _renamePlotTitleAction = renamePlotTitleTitleAction;
        _tabService = tabService;

        ProjectItemGraphData = new();
        _graphWidgetContext = graphWidgetContext;
        
        _graphEditorPane = new GraphEditorPane(graphWidgetContext);
        // Any pane property change is re-raised as PaneIsVisible, which is the pane's only
        // notified property.
        _graphEditorPane.PropertyChanged += (_, _) =>
        {
            OnPropertyChanged(nameof(PaneIsVisible));
        };

        // Copies the context's current data into the fresh list. Later updates replace the list
        // instead of refilling it.
        ProjectItemGraphData.AddRange(_graphWidgetContext.GraphData);

        // Both subscriptions keep this instance reachable from the context and the tab service
        // until Dispose detaches them.
        WidgetContext.WidgetContextUpdated += _widgetContextUpdatedEventHandler;
        tabService.CurrentTabChanged += _currentTabChangedEventHandler;
        
        GraphEditorViewModel = graphEditorViewModel;
        ToggleGraphEditorButtonViewModel = buttonViewModelFactory.CreateIconButton(ReactiveCommand.Create(_graphEditorPane.Toggle), _graphEditorImage, "Open Graph Editor");
    }
    
    /// <summary>
    /// Field initializers run before constructor bodies, so the icon is loaded by the time the
    /// toggle button is created. Each instance loads the asset again.
    /// </summary>
    private readonly IImage _graphEditorImage = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/EditIcon.png")));

    public event PropertyChangedEventHandler? PropertyChanged;
    public event EventHandler? GraphDataUpdated;
    
    public bool PaneIsVisible
    {
        get => _graphEditorPane.IsVisible;
        set => _graphEditorPane.IsVisible = value;
    }

    public GraphEditorViewModel GraphEditorViewModel { get; protected set; }
    public IButtonViewModel ToggleGraphEditorButtonViewModel { get; protected set; }
    public List<GraphData> ProjectItemGraphData { get; protected set; }

    public async Task UpdatePlotTitle()
    {
        await _renamePlotTitleAction.ExecuteAsync(_graphWidgetContext);
    }
    
    private void _widgetContextUpdatedEventHandler(object sender, EventArgs e)
    {
        OnWidgetContextUpdated();
    }

    private void _currentTabChangedEventHandler(object sender, TabHandle? currentTabHandle)
    {
        if (currentTabHandle == null)
        {
            return;
        }

        // Looks up the widget context of the tab that is now current. The pane hides unless that
        // context is this widget's own.
        _graphEditorPane.OnWidgetShown(_tabService.GetTabContext((TabHandle)currentTabHandle).WidgetContext);
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void OnGraphDataUpdated()
    {
        GraphDataUpdated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Overrides can change how data is reloaded. The base version sets the data before raising
    /// GraphDataUpdated, so handlers read the new list.
    /// </summary>
    protected virtual void OnWidgetContextUpdated()
    {
        // Assigns the list that GraphData returns instead of refilling the existing one, so
        // anything holding the old list reference no longer sees current data.
        ProjectItemGraphData = _graphWidgetContext.GraphData;
        OnGraphDataUpdated();
    }
    
    public void Dispose()
    {
        _graphWidgetContext.WidgetContextUpdated -= _widgetContextUpdatedEventHandler;
        _tabService.CurrentTabChanged -= _currentTabChangedEventHandler;
    }
}
