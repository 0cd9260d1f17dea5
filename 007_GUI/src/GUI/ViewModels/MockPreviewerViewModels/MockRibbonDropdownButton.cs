/*
 * Ribbon dropdown button for previews, fed three empty mock items, an edit icon and mock selection
 * services.
 */
using System.Collections.Generic;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.Services.MockServices;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockRibbonDropdownButton : RibbonDropdownButtonViewModel
{
    /// <summary>
    /// Shared by every instance and filled once by the static constructor.
    /// </summary>
    private static List<RibbonDropdownButtonItemViewModel>? _items;
    private static IImage? _image;

    /// <summary>
    /// The static constructor runs before any instance constructor, so both fields are already set
    /// when passed to the base.
    /// </summary>
    public MockRibbonDropdownButton() : base(new SelectedProjectItemServiceGuiMock(), new SelectedProjectItemsServiceGuiMock(), _items!, _image!)
    {
    }

    static MockRibbonDropdownButton()
    {
        _items =
        [
            new MockRibbonDropDownItemViewModel(),
            new MockRibbonDropDownItemViewModel(),
            new MockRibbonDropDownItemViewModel()
        ];

        _image = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/EditIcon.png")));
    }
}
