/*
 * Lets the user edit a histogram widget's configuration through bindable properties. Each setter
 * writes into the configuration read from the widget context and raises PropertyChanged. The
 * update button hands that configuration and the context to the update action on a background
 * thread. When the context reports an update, the view model takes the context's new configuration
 * on the UI thread and re-announces every bound property. A child legend-location view model feeds
 * SelectedLegendLocation, and changing the particle-size unit remembers and restores a bin size
 * for each unit.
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

public class HistogramConfigEditorViewModel : INotifyPropertyChanged
{
    private UpdateHistogramConfigAction _updateHistogramConfigAction;
    private HistogramWidgetContext _histogramWidgetContext;
    private HistogramConfiguration _histogramConfiguration;
    private IGraphConfigurationService _graphConfigurationService;
    public List<ParticleSizeUnit> ParticleSizeUnitOptions { get; } =
        Enum.GetValues<ParticleSizeUnit>().ToList();

    /// <summary>
    /// Holds the bin size last used with each particle-size unit, filled as the user switches
    /// units. Returning to a unit restores its earlier bin size rather than the service default.
    /// Nothing clears it, not even when a context update swaps in a new configuration.
    /// </summary>
    private readonly Dictionary<ParticleSizeUnit, double> _binSizeByParticleSizeUnit = new();
    
    public HistogramConfigEditorViewModel(UpdateHistogramConfigAction updateHistogramConfigAction,
        HistogramWidgetContext histogramWidgetContext,
        List<HistogramUnitType> histogramUnitTypes,
        ILegendLocationViewModelFactory legendLocationViewModelFactory,
        IButtonViewModelFactory buttonViewModelFactory,
        IGraphConfigurationService graphConfigurationService)
    {
        _updateHistogramConfigAction = updateHistogramConfigAction;
        _histogramWidgetContext = histogramWidgetContext;
        // From here on, context updates replace _histogramConfiguration via
        // _onWidgetContextUpdated, so the value read on the next line is only the starting
        // configuration.
        histogramWidgetContext.WidgetContextUpdated += _onWidgetContextUpdated;
        _histogramConfiguration = histogramWidgetContext.HistogramConfiguration;
        _graphConfigurationService = graphConfigurationService;
        HistogramUnitTypeOptions = histogramUnitTypes;

        // ReactiveCommand.CreateFromTask keeps the command executing until the returned task
        // completes, and it blocks overlapping runs while one is in progress.
        UpdateHistogramWidgetButton = buttonViewModelFactory.CreateTextButton(ReactiveCommand.CreateFromTask(_callUpdateHistogramConfigActionAsync), "Update Histogram");

        // The legend view model starts with the button for the current position selected. Its
        // change event goes through the SelectedLegendLocation setter, so the configuration is
        // written and the change is announced.
        LegendLocationViewModel = legendLocationViewModelFactory.CreateLegendLocationViewModel(_histogramConfiguration.LegendPosition);
        LegendLocationViewModel.LegendLocationChanged +=
            (sender, newlegendPosition) => { SelectedLegendLocation = newlegendPosition; };
    }
    private async Task _callUpdateHistogramConfigActionAsync()
    {
        // The field is read into a local so the background work uses the configuration held when
        // the button was pressed, even if a context update reassigns the field meanwhile.
        var histogramConfiguration = _histogramConfiguration;
        // Task.Run keeps the update action off the UI thread, and the command completes only when
        // the action's task finishes.
        await Task.Run(() => _updateHistogramConfigAction.UpdateHistogramConfigAsync(histogramConfiguration,_histogramWidgetContext));
    }
    
    public string PlotTitle
    {
        get => _histogramConfiguration.Title;
        set
        {
            _histogramConfiguration.Title = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PlotTitle)));
        }
    }

    public LegendPosition SelectedLegendLocation
    {
        get => _histogramConfiguration.LegendPosition;
        set
        {
            _histogramConfiguration.LegendPosition = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLegendLocation)));
        }
    }

    public double BinSize
    {
        get => _histogramConfiguration.BinSize;
        set
        {
            _histogramConfiguration.BinSize = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSize)));
        }
    }

    public bool AutomaticBinSize
    {
        get => _histogramConfiguration.AutomaticBinSize;
        set
        {
            _histogramConfiguration.AutomaticBinSize = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutomaticBinSize)));
        }
    }

    public HistogramUnitType HistogramUnitType
    {
        get => _histogramConfiguration.UnitType;
        set
        {
            _histogramConfiguration.UnitType = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HistogramUnitType)));
        }
    }

    public List<HistogramUnitType> HistogramUnitTypeOptions { get; }

    public ParticleSizeUnit ParticleSizeUnit
    {
        get => _histogramConfiguration.ParticleSizeUnit;
        set
        {
            // Re-selecting the same unit returns early, so the stored bin size is not overwritten
            // and no notifications fire.
            if (value == _histogramConfiguration.ParticleSizeUnit)
            {
                return;
            }

            // The outgoing unit's bin size is saved before switching. Example: unit A has bin size
            // 5, and B has never been chosen. Switching to B stores A→5 and takes the service
            // default for B. Switching back to A stores B's value and restores 5.
            _binSizeByParticleSizeUnit[_histogramConfiguration.ParticleSizeUnit] = _histogramConfiguration.BinSize;

            var restoredBinSize = _binSizeByParticleSizeUnit.TryGetValue(value, out var storedBinSize)
                ? storedBinSize
                : _graphConfigurationService.GetDefaultParticleSizeBinSize(value);

            // Unit and bin size are both written before any notification, because the range
            // getters read the whole configuration and must see the new unit.
            _histogramConfiguration.ParticleSizeUnit = value;
            _histogramConfiguration.BinSize = restoredBinSize;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ParticleSizeUnit)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSize)));
            // The allowed bin-size range depends on the configuration's unit, so bound limits must
            // be re-read after a unit change.
            _notifyBinSizeRangeChanged();
        }
    }
    
    /// <summary>
    /// Each of the three range getters calls GetBinSizeRange again on the current configuration, so
    /// the range is recomputed on every read.
    /// </summary>
    public double BinSizeIncrement
    {
        get => _graphConfigurationService.GetBinSizeRange(_histogramConfiguration).Increment;
    }
    public double BinSizeMinimum
    {
        get => _graphConfigurationService.GetBinSizeRange(_histogramConfiguration).Minimum;
    }
    public double BinSizeMaximum
    {
        get => _graphConfigurationService.GetBinSizeRange(_histogramConfiguration).Maximum;
    }

    private void _onWidgetContextUpdated(object? sender, EventArgs e)
    {
        // The configuration is read when the event fires, which may be off the UI thread. Only the
        // field swap and notifications are posted to the UI thread, where bindings observe them.
        var updatedHistogramConfiguration = _histogramWidgetContext.HistogramConfiguration;
        Dispatcher.UIThread.Post(() =>
        {
            _histogramConfiguration = updatedHistogramConfiguration;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PlotTitle)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSize)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutomaticBinSize)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HistogramUnitType)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ParticleSizeUnit)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLegendLocation)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsParticleSizeHistogram)));
            // Bin-size limits are re-announced as well, since the new configuration may have a
            // different unit or type.
            _notifyBinSizeRangeChanged();
        });
    }

    private void _notifyBinSizeRangeChanged()
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSizeIncrement)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSizeMinimum)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BinSizeMaximum)));
    }

    /// <summary>
    /// Reads from the context rather than _histogramConfiguration, so it reflects the context's
    /// configuration even before the posted update has run.
    /// </summary>
    public bool IsParticleSizeHistogram => _histogramWidgetContext.HistogramConfiguration.HistogramType == HistogramType.ParticleSize;
    public IButtonViewModel UpdateHistogramWidgetButton { get; }
    public ILegendLocationViewModel LegendLocationViewModel { get; }

    public event PropertyChangedEventHandler? PropertyChanged;
}
