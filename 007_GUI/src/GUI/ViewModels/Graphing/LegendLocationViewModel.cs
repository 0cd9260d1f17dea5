/*
 * Presents six legend-position buttons as a single-choice group. The constructor obtains the
 * buttons from a factory, marks the one matching the starting position, and subscribes to each
 * button's press event. A press clears every button's selection, selects the pressed one and
 * raises LegendLocationChanged with the new position. It also exposes a background image loaded
 * from the application's assets.
 */
using System;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.Graphing;

public class LegendLocationViewModel : ILegendLocationViewModel
{
    private LegendPosition _selectedLegendPosition;
    private readonly ILegendLocationButtonViewModel[] _allButtons;

    /// <summary>
    /// Clearing all buttons before selecting the sender leaves exactly one selected when the sender
    /// is one of the buttons. If it is not one of them, none stays selected, but the event is still
    /// raised.
    /// </summary>
    private void _onButtonPressed(object? sender, LegendPosition newPosition)
    {
        _selectedLegendPosition = newPosition;
        foreach (var button in _allButtons)
        {
            button.IsSelected = false;
        }

        if (sender is ILegendLocationButtonViewModel buttonViewModel)
        {
            buttonViewModel.IsSelected = true;
        }
        
        LegendLocationChanged?.Invoke(this, newPosition);
    }

    public LegendLocationViewModel(ILegendLocationButtonFactory legendLocationButtonFactory, LegendPosition selectedLegendPosition)
    {
        TopLeftButtonViewModel = legendLocationButtonFactory.CreateTopLeftButton();
        TopRightButtonViewModel = legendLocationButtonFactory.CreateTopRightButton();
            
        TopCenterButtonViewModel = legendLocationButtonFactory.CreateTopCenterButton();
        
        BottomLeftButtonViewModel = legendLocationButtonFactory.CreateBottomLeftButton();
        
        BottomCenterButtonViewModel = legendLocationButtonFactory.CreateBottomCenterButton();
            
        // In the switch below, the default arm selects bottom-right for LowerRight and for any
        // other value. The initial selection sets IsSelected directly before handlers are
        // attached, so construction raises no LegendLocationChanged.
        BottomRightButtonViewModel = legendLocationButtonFactory.CreateBottomRightButton();
        (selectedLegendPosition switch
        {
            LegendPosition.UpperLeft => TopLeftButtonViewModel,
            LegendPosition.UpperCenter => TopCenterButtonViewModel,
            LegendPosition.UpperRight => TopRightButtonViewModel,
            LegendPosition.LowerLeft => BottomLeftButtonViewModel,
            LegendPosition.LowerCenter => BottomCenterButtonViewModel,
            _ => BottomRightButtonViewModel
        }).IsSelected = true;
        _allButtons = [TopLeftButtonViewModel, TopRightButtonViewModel, TopCenterButtonViewModel,BottomLeftButtonViewModel,BottomCenterButtonViewModel, BottomRightButtonViewModel];
        foreach (var button in _allButtons)
        {
            button.LegendLocationButtonPressed += _onButtonPressed;
        }
        
    }

    /// <summary>
    /// The bitmap is opened from the avares asset URI once for each instance, when the instance is
    /// constructed.
    /// </summary>
    public IImage LegendLocationBackGroundImage { get; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/LegendLocationBackground.png")));
    
    public ILegendLocationButtonViewModel TopLeftButtonViewModel { get; }
    public ILegendLocationButtonViewModel TopRightButtonViewModel { get; }
    public ILegendLocationButtonViewModel TopCenterButtonViewModel { get; }
    public ILegendLocationButtonViewModel BottomLeftButtonViewModel { get; }
    public ILegendLocationButtonViewModel BottomRightButtonViewModel { get; }
    public ILegendLocationButtonViewModel BottomCenterButtonViewModel { get; }

    public event EventHandler<LegendPosition>? LegendLocationChanged;
}
