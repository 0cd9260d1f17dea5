/*
 * Groups the six position buttons over a background image and raises LegendLocationChanged with
 * the chosen position. The IsSelected flag on each button lets the view mark the current choice.
 */
using System;
using Avalonia.Media;
using WellaRia.Other.Widgets;
namespace GUI.ViewModels.Graphing;

public interface ILegendLocationViewModel
{
    public ILegendLocationButtonViewModel TopLeftButtonViewModel { get; }
    public ILegendLocationButtonViewModel TopRightButtonViewModel { get; }
    public ILegendLocationButtonViewModel TopCenterButtonViewModel { get; }
    public ILegendLocationButtonViewModel BottomLeftButtonViewModel { get; } 
    public ILegendLocationButtonViewModel BottomRightButtonViewModel { get; }
    public ILegendLocationButtonViewModel BottomCenterButtonViewModel { get; } 
    
    public IImage LegendLocationBackGroundImage { get; }
    public event EventHandler<LegendPosition> LegendLocationChanged;
}
