/*
 * Scatter plot dropdown for previews, built from mock selection services, one default item and an
 * icon loaded from the application assets each time an instance is constructed.
 */
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.Services.MockServices;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockScatterPlotDropdownViewModel : RibbonDropdownButtonViewModel
{
    public MockScatterPlotDropdownViewModel() : base(new SelectedProjectItemServiceGuiMock(), new SelectedProjectItemsServiceGuiMock(), 
        [new RibbonDropdownButtonItemViewModel()], 
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/ScatterPlotIcon.png"))))
    {
    }
}
