/*
 * Builds the view model that edits one project item's graph colour and marker. Create resolves the
 * handle to a project item and reads that item's graph configuration through a config service that
 * lives only for the call. It then picks the legend text from the item's concrete type.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;
using System;

namespace GUI.ViewModels
{
    public class ProjectItemGraphCustomisationViewModelFactory : IProjectItemGraphCustomisationViewModelFactory
    {
        private IProjectItemHandleService _handleService;
        private IProjectItemGraphConfigServiceFactory _graphConfigServiceFactory;

        public ProjectItemGraphCustomisationViewModelFactory(
            IProjectItemHandleService handleService,
            IProjectItemGraphConfigServiceFactory graphConfigServiceFactory)
        {
            _handleService = handleService;
            _graphConfigServiceFactory = graphConfigServiceFactory;
        }

        public ProjectItemGraphConfigViewModel Create(ProjectItemHandle projectItemHandle)
        {
            // The config service is disposed when Create returns, after the config has been read
            // and handed to the new view model.
            using var graphConfigService = _graphConfigServiceFactory.CreateGraphConfigService();

            // Resolve project item
            var projItem = _handleService.ResolveHandle(projectItemHandle);

            // Resolve the project item's graph config
            var graphConfig = graphConfigService.GetFromProjectItem(projItem);
            // Generate graph item cross colour for this project item
            switch (projItem)
            {
                // Cases are checked in order, so an item matching more than one type takes the
                // first match. Each case uses that type's own name property as the legend text.
                case Recording recording:
                    return new ProjectItemGraphConfigViewModel(recording.SampleName, graphConfig);
                case Measurement measurement:
                    return new ProjectItemGraphConfigViewModel(measurement.MeasurementName, graphConfig);
                case MeasurementSubset measurementSubset:
                    return new ProjectItemGraphConfigViewModel(measurementSubset.MeasurementSubsetName, graphConfig);
                case CalibratedMeasurement calibratedMeasurement:
                    return new ProjectItemGraphConfigViewModel(calibratedMeasurement.Name, graphConfig);
                // Any other item type, including a null result from the handle service, throws
                // ArgumentException. This happens after the config lookup has already been made.
                default:
                    throw new ArgumentException("Invalid project item type when creating graph item colour picker view model");
            }
        }
    }
}
