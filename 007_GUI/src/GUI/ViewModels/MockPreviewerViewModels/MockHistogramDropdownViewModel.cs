/*
 * A dropdown ribbon button. Its base constructor receives both GUI mock selection services, a list
 * with one default-constructed RibbonDropdownButtonItemViewModel, and the HistogramIcon image.
 */
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GUI.ViewModels.ProjectItemActionButtons;
using System;
using System.Collections.Generic;
using GUI.Services.MockServices;
using Avalonia.Platform;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockHistogramDropdownViewModel : RibbonDropdownButtonViewModel
{
    public MockHistogramDropdownViewModel() :base(
        new SelectedProjectItemServiceGuiMock()
        ,new SelectedProjectItemsServiceGuiMock()
        ,new List<RibbonDropdownButtonItemViewModel>{new()},
        new Bitmap(AssetLoader.Open( new Uri("avares://GUI/Assets/HistogramIcon.png"))))
    {}
}
