/*
 * Adds drag-to-reorder and Ctrl+click multi-selection to a section item button. A left press
 * without Ctrl, on an item whose view model has a ReorderSection, records the start point. Moving
 * at least 4 pixels on either axis then starts an in-process drag that carries the item name,
 * while the dragged view model sits in a static field shared by all instances. Each instance
 * accepts drops: drag-over checks CanBeDroppedOn and draws a two-pixel adorner line on the top or
 * bottom edge, and a drop asks the dragged view model to move itself relative to the target. A
 * press with Ctrl held turns the following click into a multi-selection toggle.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using GUI.ViewModels.ProjectItems;

namespace GUI.Controls.TemplateControls;

public partial class ProjectSectionItemControl : ProjectItemControl
{
    private static readonly DataFormat<string> _reorderDataFormat = DataFormat.CreateInProcessFormat<string>("ProjectSectionItemReorder");
    private Point? _dragStartPoint;
    private PointerPressedEventArgs? _pressedEventArgs;
    private bool _ctrlHeldOnPress;
    private Border? _dropIndicator;
    
    /// <summary>
    /// Static so the target control, usually a different instance, can tell which view model is
    /// being dragged; it is set only while DoDragDropAsync is running.
    /// </summary>
    private static IProjectSectionItemViewModel? _draggedItem;
    
    public ProjectSectionItemControl()
    {
        DragDrop.SetAllowDrop(this, true);
        
        AddHandler(DragDrop.DragOverEvent, _onDragOver, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        AddHandler(DragDrop.DragLeaveEvent, _onDragLeave, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        AddHandler(DragDrop.DropEvent, _onDrop, RoutingStrategies.Direct | RoutingStrategies.Bubble);
    }
    
    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        _ctrlHeldOnPress = e.KeyModifiers.HasFlag(KeyModifiers.Control);
        _dragStartPoint = !_ctrlHeldOnPress && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed 
                          && DataContext is IProjectSectionItemViewModel { ReorderSection: not null } 
            ? e.GetPosition(this) 
            : null;
        // The press arguments are kept only when a drag may start, because they are later passed
        // to DoDragDropAsync as the triggering event.
        _pressedEventArgs = _dragStartPoint is null ? null : e;
        
        base.OnPointerPressed(e);
    }
    
    protected override async void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        
        if (_dragStartPoint is not { } startPoint || _pressedEventArgs is not { } pressedEventArgs ||
            DataContext is not IProjectSectionItemViewModel vm) 
            return;
        
        var currentPoint = e.GetPosition(this);
        var delta = currentPoint - startPoint;

        // Example: a move of (3, 3) from the start point stays a click, while (4, 0) starts a
        // drag.
        if (Math.Abs(delta.X) < 4 && Math.Abs(delta.Y) < 4) 
            return;
        
        // Clearing the start point keeps later moves in the same gesture from starting a second
        // drag.
        _dragStartPoint = null;
        e.Pointer.Capture(null);
        
        _draggedItem = vm;
        try
        {
            var data = new DataTransfer();
            data.Add(DataTransferItem.Create(_reorderDataFormat, vm.ItemName));
            
            await DragDrop.DoDragDropAsync(pressedEventArgs, data, DragDropEffects.Move);
        }
        finally
        {
            // Runs even if the drag throws, so no stale item is left for later drag-over checks.
            _draggedItem = null;
        }
    }
    
    protected override void OnClick()
    {
        // Uses the Ctrl state captured at press time, and skips the normal click even when the
        // toggle command is null.
        if (_ctrlHeldOnPress && DataContext is IProjectSectionItemViewModel vm)
        {
            vm.ToggleMultiSelectionCommand?.Execute(null);
            return;
        }
        
        base.OnClick();
    }
    
    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        _dragStartPoint = null;
        base.OnPointerReleased(e);
        // Cleared after base runs, because a release-mode click raised inside
        // base.OnPointerReleased still needs the flag in OnClick.
        _ctrlHeldOnPress = false;
    }
    
    /// <summary>
    /// Example: with a height of 40, a pointer at Y = 25 drops below, and Y = 20 or less drops
    /// above.
    /// </summary>
    private bool _isDropBelow(DragEventArgs e) => e.GetPosition(this).Y > Bounds.Height / 2;
    
    private void _onDragOver(object? sender, DragEventArgs e)
    {
        e.Handled = true;
        if (_draggedItem is null || 
            DataContext is not IProjectSectionItemViewModel item || 
            !_draggedItem.CanBeDroppedOn(item))
        {
            e.DragEffects = DragDropEffects.None;
            _hideDropIndicator();
            return;
        }
        
        e.DragEffects = DragDropEffects.Move;
        
        // Hovering over the dragged item itself still allows Move but draws no line.
        if (ReferenceEquals(_draggedItem, item)) _hideDropIndicator();
        else _showDropIndicator(_isDropBelow(e));
    }
    private void _onDragLeave(object? sender, DragEventArgs e) => _hideDropIndicator();
    private async void _onDrop(object? sender, DragEventArgs e)
    {
        e.Handled = true;
        _hideDropIndicator();
        
        // Copied to a local so the checks and the move use the same view model even if the static
        // field is cleared meanwhile.
        IProjectSectionItemViewModel? dragged = _draggedItem;
        if (dragged is null ||
            DataContext is not IProjectSectionItemViewModel target ||
            ReferenceEquals(dragged, target) ||
            !dragged.CanBeDroppedOn(target))
            return;
        
        await dragged.MoveRelativeToAsync(target, _isDropBelow(e));
    }
    
    private void _showDropIndicator(bool below)
    {
        // Created once and reused, and only the alignment changes between the top and bottom
        // edges.
        _dropIndicator ??= new Border { Height = 2, Background = _getDropIndicatorBrush(), IsHitTestVisible = false };
        _dropIndicator.VerticalAlignment = below ? VerticalAlignment.Bottom : VerticalAlignment.Top;
        
        // The adorner is set only when it differs, so repeated drag-over events do not replace it
        // each time.
        if (AdornerLayer.GetAdorner(this) != _dropIndicator)
            AdornerLayer.SetAdorner(this, _dropIndicator);
    }
    private void _hideDropIndicator()
    {
        if (AdornerLayer.GetAdorner(this) != null)
            AdornerLayer.SetAdorner(this, null);
    }
    private IBrush _getDropIndicatorBrush()
    {
        // Accepts either a brush or a color resource for the current theme variant, and falls back
        // to DeepPink otherwise.
        if (this.TryFindResource("BelvoniaPink", ActualThemeVariant, out object? resource))
        {
            if (resource is IBrush brush) return brush;
                
            if (resource is Color color) return new SolidColorBrush(color);
        }
            
        return Brushes.DeepPink;
    }
}
