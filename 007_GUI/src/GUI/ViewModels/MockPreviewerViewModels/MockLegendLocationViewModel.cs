/*
 * A legend-location picker model. It holds six button models, one for each of left, centre and
 * right along the top and bottom, plus a background image opened from the LegendLocationBackground
 * asset. Every property is get-only and filled by an initializer, so each one is created once when
 * the object is built.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.Graphing;
using WellaRia.Other.Widgets;
using ReactiveUI;
using System;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockLegendLocationViewModel : ILegendLocationViewModel
{
    /// <summary>
    /// Each position gets its own instance. Setting IsSelected on one button leaves the other five
    /// unchanged.
    /// </summary>
    public ILegendLocationButtonViewModel TopLeftButtonViewModel { get; } = new MockTopLeftLegendLocationButtonViewModel();
    public ILegendLocationButtonViewModel TopRightButtonViewModel { get; } = new MockTopRightLegendLocationButtonViewModel();
    public ILegendLocationButtonViewModel TopCenterButtonViewModel { get; } = new MockTopCenterLegendLocationButtonViewModel();
    public ILegendLocationButtonViewModel BottomLeftButtonViewModel { get; } = new MockBottomLeftLegendLocationButtonViewModel();
    public ILegendLocationButtonViewModel BottomRightButtonViewModel { get; } = new MockBottomRightLegendLocationButtonViewModel();
    public ILegendLocationButtonViewModel BottomCenterButtonViewModel { get; } = new MockBottomCenterLegendLocationButtonViewModel();
    public IImage LegendLocationBackGroundImage { get; } = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/LegendLocationBackground.png")));
    
    public event EventHandler<LegendPosition>? LegendLocationChanged;
}
