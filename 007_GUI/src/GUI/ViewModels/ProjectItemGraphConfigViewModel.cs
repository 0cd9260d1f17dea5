using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Media;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using IdsInfrastructure.Services.Widget.Graphing;
using Application.Services.Actions;
using WellaRia.Services.ProjectItem;

namespace GUI.ViewModels
{
    /// <summary>
    /// Edits one project item's graph config in place. The setters write straight through to
    /// GraphConfig.
    /// </summary>
    public class ProjectItemGraphConfigViewModel : IProjectItemGraphConfigViewModel
    {
        /// <summary>
        /// Every ScatterMarkerType value is offered as a choice, in the order Enum.GetValues
        /// returns them.
        /// </summary>
        public List<ScatterMarkerType> MarkerOptions { get; } = Enum.GetValues<ScatterMarkerType>().ToList();

        public ProjectItemGraphConfigViewModel(string legendText, ProjectItemGraphConfig graphConfig)
        {
            LegendText = legendText;
            GraphConfig = graphConfig;
        }

        // Fired when a viewmodel property has been changed
        public event PropertyChangedEventHandler? PropertyChanged;

        // The name that appears in the legend of a graph
        public string LegendText { get; }

        // The colour of the item in its timeseries graph
        public string Colour
        {
            get => GraphConfig.Colour;
            set
            {
                // The change lands in the config object itself, so anything holding the same
                // config sees it without an event.
                GraphConfig.Colour = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Colour)));
            }
        }

        // The marker type used to represent this item in its timeseries graph
        public ScatterMarkerType SelectedMarkerType
        {
            get => GraphConfig.MarkerEnum;
            set
            {
                GraphConfig.MarkerEnum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedMarkerType)));
            }
        }

        /// <summary>
        /// Replacing the config raises no event for Colour or SelectedMarkerType.
        /// </summary>
        public ProjectItemGraphConfig GraphConfig { get; set; }
    }
}
