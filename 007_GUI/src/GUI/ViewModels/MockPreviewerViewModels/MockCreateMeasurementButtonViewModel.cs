/*
 * Builds a RibbonButtonViewModel labelled Create Measurement. Its icon is opened from the GUI
 * assembly's Assets folder, and a MockProjectAction is passed as the action argument.
 */
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GUI.ViewModels.ProjectItemActionButtons;
using Avalonia.Platform;
using System;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCreateMeasurementButtonViewModel : RibbonButtonViewModel
{
    public MockCreateMeasurementButtonViewModel() :base(
        "Create Measurement", 
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Create_Measurement_icon.png"))), 
        new MockProjectAction())
    {}
}
