/*
 * Lets the user edit a scatter plot widget's title, legend position and particle-size unit through
 * bindable properties that write into the configuration read from the widget context. The update
 * button hands the configuration and context to the update action on a background thread. Context
 * updates swap in the context's new configuration on the UI thread and re-announce the bound
 * properties. A child legend-location view model feeds SelectedLegendLocation, and there is no
 * bin-size handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.WidgetActions;
using Avalonia.Threading;
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget;
using ReactiveUI;

namespace GUI.ViewModels.Graphing;


public class ScatterPlotConfigEditorViewModel : INotifyPropertyChanged
{
    private UpdateScatterPlotConfigAction _updateScatterPlotConfiguration;
    private ScatterPlotWidgetContext _scatterPlotWidgetContext;
    private ScatterPlotConfiguration _scatterConfiguration;
    public List<ParticleSizeUnit> ParticleSizeUnitOptions { get; } =
        Enum.GetValues<ParticleSizeUnit>().ToList();
    
    public ScatterPlotConfigEditorViewModel(UpdateScatterPlotConfigAction updateScatterPlotConfigAction,
        ScatterPlotWidgetContext scatterPlotWidgetContext,
        ILegendLocationViewModelFactory legendLocationViewModelFactory,
        IButtonViewModelFactory buttonViewModelFactory)
    {
        _scatterPlotWidgetContext = scatterPlotWidgetContext;
        // After this, context updates reassign _scatterConfiguration via _onWidgetContextUpdated,
        // so the value read next is only the starting configuration.
        scatterPlotWidgetContext.WidgetContextUpdated += _onWidgetContextUpdated;
        _scatterConfiguration = scatterPlotWidgetContext.ScatterPlotConfiguration;
        _updateScatterPlotConfiguration = updateScatterPlotConfigAction;
        UpdateScatterPlotWidgetContextButtonViewModel = buttonViewModelFactory.CreateTextButton(ReactiveCommand.CreateFromTask(_callUpdateScatterPlotConfigActionAsync), "Update Scatter Plot");
        // The legend control starts on the configuration's current position, and its change event
        // routes through SelectedLegendLocation so the configuration is written and the change is
        // announced.
        LegendLocationViewModel = legendLocationViewModelFactory.CreateLegendLocationViewModel(_scatterConfiguration.LegendPosition);
        LegendLocationViewModel.LegendLocationChanged +=
            (sender, newlegendPosition) => { SelectedLegendLocation = newlegendPosition; };
    }

    private async Task _callUpdateScatterPlotConfigActionAsync()
    {
        // The local captures the configuration held at press time, so a concurrent context update
        // that reassigns the field does not change what the background action receives.
        var scatterConfiguration = _scatterConfiguration;
        // Task.Run keeps the update action off the UI thread, and the command stays executing
        // until the action's task completes.
        await Task.Run(() => _updateScatterPlotConfiguration.UpdateScatterPlotConfigAsync(scatterConfiguration,_scatterPlotWidgetContext));
    }
    
    public string PlotTitle
    {
        get => _scatterConfiguration.Title;
        set
        {
            _scatterConfiguration.Title = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PlotTitle)));
        }
    }

    public LegendPosition SelectedLegendLocation
    {
        get => _scatterConfiguration.LegendPosition;
        set
        {
            _scatterConfiguration.LegendPosition = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLegendLocation)));
        }
    }

    public ParticleSizeUnit ParticleSizeUnit
    {
        get => _scatterConfiguration.ParticleSizeUnit;
        set
        {
            // There is no equality check here, so setting the same unit still writes the
            // configuration and raises the notification.
            _scatterConfiguration.ParticleSizeUnit = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ParticleSizeUnit)));
        }
    }

    private void _onWidgetContextUpdated(object? sender, EventArgs e)
    {
        // The configuration is read when the event fires. The assignment and notifications are
        // posted to the UI thread, where bindings observe them.
        var updatedScatterPlotConfiguration = _scatterPlotWidgetContext.ScatterPlotConfiguration;
        Dispatcher.UIThread.Post(() =>
        {
            _scatterConfiguration = updatedScatterPlotConfiguration;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PlotTitle)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ParticleSizeUnit)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLegendLocation)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsParticleSizeScatterPlot)));
        });
    }

    /// <summary>
    /// True for three scatter plot types that involve particle size. It reads
    /// _scatterConfiguration, so it changes only once a posted context update has swapped the
    /// field, and each read builds a new list.
    /// </summary>
    public bool IsParticleSizeScatterPlot => new List<ScatterPlotType>{ScatterPlotType.ParticleSizeVsCharge, ScatterPlotType.BlockadeFwhmVsParticleSize, ScatterPlotType.BlockadeDurationVsParticleSize}.Contains(_scatterConfiguration.ScatterPlotType);

    public IButtonViewModel UpdateScatterPlotWidgetContextButtonViewModel { get; }
    public ILegendLocationViewModel LegendLocationViewModel { get; }

    public event PropertyChangedEventHandler? PropertyChanged;
}
