/*
 * A ribbon button labelled Create Dynamic Plot. It opens DynamicPlotIcon.png from the assets and
 * hands a MockProjectAction to the RibbonButtonViewModel base constructor.
 */
using System;
using Application.Services.Actions.ProjectActions;
using GUI.ViewModels.ProjectItemActionButtons;
using Avalonia.Media.Imaging;
using Avalonia.Media;
using Avalonia.Platform;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCreateDynamicPlotButtonViewModel:RibbonButtonViewModel
{
    public MockCreateDynamicPlotButtonViewModel() :base(
        "Create Dynamic Plot", 
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/DynamicPlotIcon.png"))), 
        new MockProjectAction())
    {}
}
