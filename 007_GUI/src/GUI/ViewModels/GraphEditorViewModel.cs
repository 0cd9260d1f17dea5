using Application.Services.Actions.ProjectActions;
using GUI.ViewModels.Graphing;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
namespace GUI.ViewModels
{
    public class GraphEditorViewModel : IGraphEditorViewModel
    {
        // Tracks which project items are in the widget context
        private IWidgetContext _widgetContext;

        // Associated with widget in the Dashboard that lets the user edit the display colour of timeseries in a histogram for graphed project items
        private IProjectItemGraphCustomisationViewModelFactory _projectItemGraphCustomisationViewModelFactory;

        // Updates saved graph configs when user clicks 'save colours'
        private ProjectItemGraphConfigurationService _updateGraphConfigsAction;

        /// <summary>
        /// Builds one colour editor per project item currently in the widget context.
        /// </summary>
        public GraphEditorViewModel(IWidgetContext widgetContext,
            IProjectItemGraphCustomisationViewModelFactory projectItemGraphCustomisationViewModelFactory,
            ProjectItemGraphConfigurationService updateGraphConfigsAction,
            HistogramConfigEditorViewModel histogramConfigEditorViewModel,
            ScatterPlotConfigEditorViewModel scatterPlotConfigViewModel,
            IButtonViewModelFactory buttonViewModelFactory)
        {
            // Hook up inputs
            _widgetContext = widgetContext;
            _widgetContext.WidgetContextUpdated += _widgetContextChangedEventHandler;
            _projectItemGraphCustomisationViewModelFactory = projectItemGraphCustomisationViewModelFactory;
            _updateGraphConfigsAction = updateGraphConfigsAction;

            //Make graph cross items
            ProjectItemGraphConfigViewModels = new List<ProjectItemGraphConfigViewModel>();
            foreach (var projItemHandle in _widgetContext.ProjectItemsInContext)
            {
                ProjectItemGraphConfigViewModels.Add(_projectItemGraphCustomisationViewModelFactory.Create(projItemHandle));
            }

            //Assign other props
            ScatterPlotConfigEditorViewModel = scatterPlotConfigViewModel;
            HistogramConfigEditorViewModel = histogramConfigEditorViewModel;
            // A ReactiveCommand from a task cannot execute again while a save is still running.
            SaveColoursButtonViewModel = buttonViewModelFactory.CreateTextButton(ReactiveCommand.CreateFromTask(_updateColours), "Save Colours");
        }

        // Used for data binding to UI. Stops you having to manually set a handler for every little thing in the xaml file.
        public event PropertyChangedEventHandler? PropertyChanged;

        // Called when widget context changes, i.e. when a new project item is selected from the dashboard menu
        // Sets graph items to be current set of project items
        private void _widgetContextChangedEventHandler(object? sender, EventArgs e)
        {
            
            // The list is replaced rather than edited, so the view rebinds to the new reference.
            // Colour edits held in the old view models are lost unless they were saved first.
            ProjectItemGraphConfigViewModels = _widgetContext.ProjectItemsInContext
                .Select(_projectItemGraphCustomisationViewModelFactory.Create).ToList();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectItemGraphConfigViewModels)));
        }

        //Get colours from view models and save them as part of the saved graph configs
        private async Task _updateColours()
        {
            // Every item's config is saved, not only the changed ones. An empty context saves an
            // empty list.
            var updatedConfigs = new List<ProjectItemGraphConfig>();

            foreach (var viewModel in ProjectItemGraphConfigViewModels)
            {
                updatedConfigs.Add(viewModel.GraphConfig);
            }

            await _updateGraphConfigsAction.UpdateProjectItemGraphConfigsAsync(updatedConfigs);
        }

        // Get properties from the widget's model. 
        public List<ProjectItemGraphConfigViewModel> ProjectItemGraphConfigViewModels { get; set; }
        public IButtonViewModel SaveColoursButtonViewModel {  get; }
        public ScatterPlotConfigEditorViewModel ScatterPlotConfigEditorViewModel { get; }
        public HistogramConfigEditorViewModel HistogramConfigEditorViewModel { get; }
    }
}
