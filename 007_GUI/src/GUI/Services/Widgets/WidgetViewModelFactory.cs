/*
 * Builds the view models behind project widgets from their widget contexts. CreateWidgetViewModel
 * picks a builder by the runtime type of the context, covering histogram, scatter plot, summary
 * stats and blockade summary contexts; details view models come only from their own public method.
 * The two graph builders assemble a chart-specific config editor and wrap it in a
 * GraphEditorViewModel. They then pass that editor to the widget view model along with shared
 * services held in the fields. The histogram builder also checks the project item's calibration to
 * decide which units to offer and, for size-and-concentration calibration, switches the context to
 * concentration units.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.WidgetActions;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using GUI.ViewModels;
using GUI.ViewModels.Graphing;
using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectSection;
using ScottPlot;
using Application.Services.Actions.UserInputPrompts;
using IdsInfrastructure.Services.Windows;

namespace GUI.Services.Widgets;

public class WidgetViewModelFactory : IWidgetViewModelFactory
{
    private readonly UpdateScatterPlotConfigAction _updateScatterPlotConfigAction;
    private readonly UpdateHistogramConfigAction _updateHistogramConfigAction;
    private readonly ITabService _tabService;
    private readonly IProjectContext _projectContext;
    /// <summary>
    /// Passed to the widget view models as their colour picker factory, while the next field goes
    /// to the graph editors; both fields have the same interface type.
    /// </summary>
    private readonly IProjectItemGraphCustomisationViewModelFactory _colourPickerViewModelFactory;
    private readonly IProjectItemGraphCustomisationViewModelFactory _projectItemGraphCustomisationViewModelFactory;
    private readonly ProjectItemGraphConfigurationService _projectItemGraphConfigurationService;
    private readonly ILegendLocationViewModelFactory _legendLocationViewModelFactory;
    private readonly IButtonViewModelFactory _buttonViewModelFactory;
    private readonly IProjectItemHandleService _projectItemHandleService;
    private readonly IUserSelectBlockadeSummaryCsvPathPrompt _blockadeSummaryExportPrompt;
    private readonly IErrorDialogWindowService _errorDialogWindowService;
    private readonly IRenamePlotTitleAction _renamePlotTitleAction;
    private readonly IGraphConfigurationService _graphConfigurationService;
    /// <summary>
    /// Handed to the details and summary view models; the constructor parameter it comes from is
    /// declared non-null.
    /// </summary>
    private readonly SynchronizationContext? _uiSynchronizationContext;
    private readonly IClipboardService _clipboardService;

    public WidgetViewModelFactory(
        UpdateScatterPlotConfigAction updateScatterPlotConfigAction,
        UpdateHistogramConfigAction updateHistogramConfigAction,
        ITabService tabService,
        IProjectContext projectContext,
        IProjectItemGraphCustomisationViewModelFactory colourPickerViewModelFactory,
        IProjectItemGraphCustomisationViewModelFactory projectItemGraphCustomisationViewModelFactory,
        ProjectItemGraphConfigurationService projectItemGraphConfigurationService,
        ILegendLocationViewModelFactory legendLocationViewModelFactory,
        IButtonViewModelFactory buttonViewModelFactory,
        IProjectItemHandleService projectItemHandleService,
        IUserSelectBlockadeSummaryCsvPathPrompt blockadeSummaryExportPrompt,
        IErrorDialogWindowService errorDialogWindowService,
        IRenamePlotTitleAction renamePlotTitleAction,
        IGraphConfigurationService graphConfigurationService,
        SynchronizationContext uiSynchronizationContext,
        IClipboardService clipboardService
    )
    {
        _updateScatterPlotConfigAction = updateScatterPlotConfigAction;
        _updateHistogramConfigAction = updateHistogramConfigAction;
        _tabService = tabService;
        _projectContext = projectContext;
        _colourPickerViewModelFactory = colourPickerViewModelFactory;
        _projectItemGraphCustomisationViewModelFactory = projectItemGraphCustomisationViewModelFactory;
        _projectItemGraphConfigurationService = projectItemGraphConfigurationService;
        _legendLocationViewModelFactory = legendLocationViewModelFactory;
        _buttonViewModelFactory = buttonViewModelFactory;
        _projectItemHandleService = projectItemHandleService;
        _blockadeSummaryExportPrompt = blockadeSummaryExportPrompt;
        _errorDialogWindowService = errorDialogWindowService;
        _renamePlotTitleAction = renamePlotTitleAction;
        _graphConfigurationService = graphConfigurationService;
        _uiSynchronizationContext = uiSynchronizationContext;
        _clipboardService = clipboardService;
    }

    /// <summary>
    /// Context types are matched in case order, and only the histogram builder also needs the
    /// project item. Any other context type, and a null context, falls through to the
    /// ArgumentException.
    /// </summary>
    public IWidgetViewModel CreateWidgetViewModel(IProjectItem projectItem, IWidgetContext widgetContext)
    {
        switch (widgetContext)
        {
            case HistogramWidgetContext histogramContext:
                return CreateHistogramWidgetViewModel(projectItem, histogramContext);
            case ScatterPlotWidgetContext scatterPlotWidgetContext:
                return CreateScatterPlotWidgetViewModel(scatterPlotWidgetContext);
            case SummaryStatsWidgetContext summaryStatsWidgetContext:
                return CreateSummaryWidgetViewModel(summaryStatsWidgetContext);
            case BlockadeSummaryWidgetContext blockadeSummaryWidgetContext: 
                return CreateBlockadeSummaryWidgetviewModel(blockadeSummaryWidgetContext);
        }
        
        throw new ArgumentException("invalid widget context");
    }
    
    public HistogramWidgetViewModel CreateHistogramWidgetViewModel(IProjectItem projectItem,
        HistogramWidgetContext histogramWidgetContext)
    {
        // The unit of work is disposed when the method returns; within it, only the subset branch
        // reads from it, to find the calibrated measurement behind that subset.
        using var uow = _projectContext.CreateUnitOfWork();
        var histogramConfig = histogramWidgetContext.HistogramConfiguration;
        
        List<HistogramUnitType> availableUnitTypes;
        
        // Percentage and Count are offered for every item. Concentration_pPerMl is added only for
        // size-and-concentration calibration, read from the measurement itself or, for a subset,
        // from the calibrated measurement the repository returns. Any other project item type gets
        // only the two basic units.
        switch (projectItem)
        {
            case CalibratedMeasurement calibratedMeasurement:
                switch (calibratedMeasurement.CalibrationType)
                {
                    case CalibrationType.SizeAndConcentration:
                        availableUnitTypes = new List<HistogramUnitType>(3)
                        {
                            HistogramUnitType.Percentage,
                            HistogramUnitType.Count,
                            HistogramUnitType.Concentration_pPerMl
                        };
                        // Concentration becomes the selected unit as well as an option, and the
                        // changed configuration is written back to the context before the editor
                        // is built from it. For example, a calibrated measurement whose
                        // configuration held Count ends up with Concentration_pPerMl selected.
                        histogramConfig.UnitType = HistogramUnitType.Concentration_pPerMl;
                        histogramWidgetContext.UpdateHistogramConfiguration(histogramConfig);
                        break;
                    default:
                        availableUnitTypes = new List<HistogramUnitType>(2)
                        {
                            HistogramUnitType.Percentage,
                            HistogramUnitType.Count
                        };
                        break;
                }
                break;
            
            case MeasurementSubset measurementSubset:
                // Applies the same rule as for a calibrated measurement, using the calibration
                // type of the measurement that the repository returns for this subset.
                if (uow.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset).CalibrationType == CalibrationType.SizeAndConcentration)
                {
                    availableUnitTypes = new List<HistogramUnitType>(3)
                    {
                        HistogramUnitType.Percentage,
                        HistogramUnitType.Count,
                        HistogramUnitType.Concentration_pPerMl
                    };
                    histogramConfig.UnitType = HistogramUnitType.Concentration_pPerMl;
                    histogramWidgetContext.UpdateHistogramConfiguration(histogramConfig);
                }
                else
                {
                    availableUnitTypes = new List<HistogramUnitType>(2)
                    {
                        HistogramUnitType.Percentage,
                        HistogramUnitType.Count
                    };
                }
                break;
            
            default:
                availableUnitTypes = new List<HistogramUnitType>(2)
                {
                    HistogramUnitType.Percentage,
                    HistogramUnitType.Count
                };
                break;
        }

        var histogramConfigEditorViewModel = new HistogramConfigEditorViewModel(
            _updateHistogramConfigAction,
            histogramWidgetContext,
            availableUnitTypes,
            _legendLocationViewModelFactory,
            _buttonViewModelFactory, 
            _graphConfigurationService
        );

        // The graph editor takes a histogram editor and a scatter editor in that order; the
        // histogram builder passes null for the scatter slot, and the scatter builder does the
        // reverse.
        var graphCustomVm = new GraphEditorViewModel(
            histogramWidgetContext,
            _projectItemGraphCustomisationViewModelFactory,
            _projectItemGraphConfigurationService,
            histogramConfigEditorViewModel,
            null,
            _buttonViewModelFactory
        );

        return new HistogramWidgetViewModel(
            _tabService,
            histogramWidgetContext,
            _colourPickerViewModelFactory,
            _projectItemGraphConfigurationService,
            graphCustomVm,
            _buttonViewModelFactory,
            _renamePlotTitleAction
        );
    }

    /// <summary>
    /// Unlike the histogram builder, this one opens no unit of work and makes no unit list, and the
    /// context is passed on unchanged.
    /// </summary>
    public ScatterPlotWidgetViewModel CreateScatterPlotWidgetViewModel(ScatterPlotWidgetContext scatterPlotWidgetContext)
    {
        var scatterConfigEditorViewModel = new ScatterPlotConfigEditorViewModel(
            _updateScatterPlotConfigAction,
            scatterPlotWidgetContext,
            _legendLocationViewModelFactory,
            _buttonViewModelFactory
        );

        var graphCustomVm = new GraphEditorViewModel(
            scatterPlotWidgetContext,
            _projectItemGraphCustomisationViewModelFactory,
            _projectItemGraphConfigurationService,
            null,
            scatterConfigEditorViewModel,
            _buttonViewModelFactory
        );
        return new ScatterPlotWidgetViewModel(
            _tabService,
            scatterPlotWidgetContext,
            _colourPickerViewModelFactory,
            _projectItemGraphConfigurationService,
            graphCustomVm,
            _buttonViewModelFactory,
            _renamePlotTitleAction
        );
    }

    public DetailsWidgetViewModel CreateDetailWidgetViewModel(DetailWidgetContext detailWidgetContext)
    {
        // The details and summary view models each get a fixed title, the UI synchronization
        // context and the clipboard service, and no buttons.
        return new DetailsWidgetViewModel(detailWidgetContext, "Details", _uiSynchronizationContext, _clipboardService);
    }

    public SummaryWidgetViewModel CreateSummaryWidgetViewModel(SummaryStatsWidgetContext summaryStatsWidgetContext)
    {
        return new SummaryWidgetViewModel(summaryStatsWidgetContext, "Summary Stats", _uiSynchronizationContext, _clipboardService);
    }

    public BlockadeSummaryWidgetViewModel CreateBlockadeSummaryWidgetviewModel(BlockadeSummaryWidgetContext blockadeSummaryWidgetContext)
    {
        // One paging action object backs both the Next and Prev buttons, so both act on this
        // context through the same instance.
        var nextActionClass = new ChangeBlockadeSummaryPageAction(blockadeSummaryWidgetContext);
        // CreateFromTask wraps the asynchronous export method as a command; the export action is
        // given the CSV path prompt and the error dialog service.
        var exportCsvAction = ReactiveUI.ReactiveCommand.CreateFromTask(new ExportBlockadeSummaryCsvAction(blockadeSummaryWidgetContext, _blockadeSummaryExportPrompt, _errorDialogWindowService).ExportToCsvAsync);
        var nextPageCommand = _buttonViewModelFactory.CreateTextButton(ReactiveUI.ReactiveCommand.Create(nextActionClass.GoToNextPage), "Next");

        var previousPageCommand = _buttonViewModelFactory.CreateTextButton(ReactiveUI.ReactiveCommand.Create(nextActionClass.GoToPreviousPage), "Prev");
        var exportCsvCommand = _buttonViewModelFactory.CreateTextButton(exportCsvAction, "Export CSV");
        
        // The ordering action is a separate object over the same context and goes straight to the
        // view model rather than into a button.
        return new BlockadeSummaryWidgetViewModel(
            _projectItemHandleService, 
            blockadeSummaryWidgetContext, 
            previousPageCommand,
            nextPageCommand,
            exportCsvCommand,
            new ChangeBlockadeSummaryOrderingAction(blockadeSummaryWidgetContext)
        );
    }
}
