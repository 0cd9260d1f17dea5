/*
 * Base control for plot widgets. When its template is applied, it finds the AvaPlot named "Graph",
 * applies shared styling and installs a right-click menu whose items depend on whether the click
 * lands in the title band. Subclasses supply the plot content through OnConfiguringPlot and the
 * axis range through SetLimits. DrawGraph clears the plot and calls them around autoscaling before
 * a refresh, and does nothing until both the template and a view model exist. RedrawOnUiThread
 * merges redraw requests from any thread into one posted draw, using the _redrawPending flag.
 */
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using GUI.ViewModels.MainSection;
using ScottPlot;
using ScottPlot.Avalonia;

namespace GUI;

public abstract class GraphWidget : TemplatedControl
{
    public static readonly StyledProperty<GraphWidgetViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<GraphWidget, GraphWidgetViewModel?>(nameof(ViewModel));

    public static readonly StyledProperty<bool> HasMarkersProperty =
        AvaloniaProperty.Register<GraphWidget, bool>(nameof(HasMarkers));

    /// <summary>
    /// Converts an Avalonia hex colour string (#AARRGGBB) to a ScottPlot Color.
    /// </summary>
    protected Color AvaloniaToScottplotHex(string colour)
    {
        // Strip the leading '#' if present
        if (colour.StartsWith("#"))
        {
            colour = colour.Substring(1);
        }

        // Moves the two alpha digits from the front to the back. For example, "#FF112233" loses
        // its '#', then becomes "112233" plus "FF", giving "#112233FF" in ScottPlot's #RRGGBBAA
        // order. The input needs at least two characters after the '#', or Substring throws.
        var avaloniaHex = $"{colour.Substring(2)}{colour.Substring(0, 2)}";

        return Color.FromHex($"#{avaloniaHex}");
    }

    private AvaPlot? _plot;
    /// <summary>
    /// Holds 1 while a draw has been posted to the UI thread and has not yet started, and 0
    /// otherwise. It is only touched through Interlocked, so other threads can request redraws.
    /// </summary>
    private int _redrawPending;

    protected abstract void OnConfiguringPlot(AvaPlot plot);

    protected abstract void SetLimits(AvaPlot plot);

    // Must be NON-VIRTUAL to avoid attaching the context menu multiple times
    protected sealed override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // The template must contain an AvaPlot named "Graph". DrawGraph returns early while _plot
        // is null.
        _plot = e.NameScope.Find<AvaPlot>("Graph");
        // Default behaviour of the plot creates elements, which when updated, keeps the old state.
        _plot.Plot.RenderManager.ClearCanvasBeforeEachRender = false;
        _plot.Plot.FigureBackground.Color = Color.FromHex("#F8F8F8BB");
        _plot.Plot.Grid.MajorLineColor = Color.FromColor(System.Drawing.Color.LightGray);
        _plot.Plot.Grid.MinorLineColor = Color.FromColor(System.Drawing.Color.LightGray);
        _plot.Plot.Axes.Title.Label.ForeColor = Color.FromHex("#040D13");
        _plot.Plot.Axes.Title.Label.FontName = "Segoe UI";
        _plot.Plot.Axes.Title.Label.FontSize = 18;
        _plot.Plot.Axes.Bottom.Label.ForeColor = Color.FromHex("#040D13");
        _plot.Plot.Axes.Bottom.Label.FontName = "Segoe UI";
        _plot.Plot.Axes.Bottom.Label.FontSize = 16;
        _plot.Plot.Axes.Left.Label.ForeColor = Color.FromHex("#040D13");
        _plot.Plot.Axes.Left.Label.FontName = "Segoe UI";
        _plot.Plot.Axes.Left.Label.FontSize = 16;

        // Clear default menu items
        if (_plot.Menu is not null)
        {
            _plot.Menu.Clear();
        }

        // Create object with all options
        var menu = new AvaPlotMenu(_plot);

        // Add Save Image menu item
        var saveImageItem = new ContextMenuItem
        {
            Label = "Save Image",
            OnInvoke = plot =>
            {
                // Set default filename
                var defaultTitle = plot.Axes.Title.Label.Text ?? "Plot";
                // The filename is built at click time, so it follows the current title, falling
                // back to "Plot" when the title text is null.
                menu.DefaultSaveImageFilename = defaultTitle + ".png";
                menu.OpenSaveImageDialog(plot);
            }
        };

        // Add Autoscale menu item
        var autoscaleItem = new ContextMenuItem
        {
            Label = "Autoscale",
            OnInvoke = plot =>
            {
                plot.Axes.AutoScale();
                plot.PlotControl?.Refresh();
            }
        };

        // Add rename plot Title menu item
        var renameTitleItem = new ContextMenuItem
        {
            Label = "Rename Plot",
            OnInvoke = async plot =>
            {
                // Awaits the view model's title update, then rebuilds the whole plot so the new
                // title is drawn.
                await ViewModel!.UpdatePlotTitle();
                DrawGraph();
            }
        };

        // Items used until the first right press; the PointerPressed handler below replaces this
        // list on every right press.
        menu.ContextMenuItems = 
        [
            saveImageItem,
            autoscaleItem
        ];

        _plot.PointerPressed += (_, args) =>
        {
            // Check for right click of mouse
            var pointerPoint = args.GetCurrentPoint(_plot);

            if (!pointerPoint.Properties.IsRightButtonPressed)
            {
                return;
            }

            var clickPosition = args.GetPosition(_plot);
        
            using var paint = Paint.NewDisposablePaint();
            // The title band is taken to start at the top of the control. A right press with Y
            // between 0 and this measured height counts as a title click and offers only renaming.
            var titleHeight = _plot.Plot.Axes.Title.Measure(paint);

            var isTitleClicked = clickPosition.Y >= 0 && clickPosition.Y <= titleHeight;
        
            menu.ContextMenuItems = !isTitleClicked
                ?
                [
                    saveImageItem,
                    autoscaleItem
                ]
                :
                [
                    renameTitleItem
                ];
        };
        
        // Replace default menu with custom menu
        _plot.Menu = menu;

        // The first draw happens here, because _plot does not exist until the template is applied.
        DrawGraph();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Redraws only when one view model replaces another. The first assignment is drawn by
        // OnApplyTemplate, and setting null leaves the last picture in place.
        if (change.Property == ViewModelProperty && change.OldValue is not null && change.NewValue is not null)
        {
            DrawGraph();
        }
    }

    protected void DrawGraph()
    {
        if (_plot is null || ViewModel is null)
        {
            return;
        }

        // Removes all plottables so the subclass rebuilds from scratch. Autoscale then fits the
        // new data, and SetLimits runs after it so its bounds override the autoscaled ones.
        _plot.Plot.Clear();
        OnConfiguringPlot(_plot);
        // Make whole widget drawn (aka force remeasure)
        _plot.UpdateLayout();
        _plot.Plot.Axes.AutoScale();
        SetLimits(_plot);
        _plot.Refresh();
    }
    
    protected void RedrawOnUiThread()
    {
        // queue new redraw if previous work is already done
        if (Interlocked.Exchange(ref _redrawPending, 1) == 1)
        {
            return; // skip if already queued
        }
        // Exchange returned 0 above, so this call owns the single pending post.
        Dispatcher.UIThread.Post(_drawQueuedGraph);
        
    }
    
    private void _drawQueuedGraph()
    {
        // The flag is cleared before drawing, so a request that arrives during the draw queues
        // another pass instead of being dropped.
        Interlocked.Exchange(ref _redrawPending, 0);
        DrawGraph();
    }

    // Sets the ViewModel property of GraphWidget
    public virtual GraphWidgetViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public bool HasMarkers
    {
        get => GetValue(HasMarkersProperty);
        set => SetValue(HasMarkersProperty, value);
    }
}
