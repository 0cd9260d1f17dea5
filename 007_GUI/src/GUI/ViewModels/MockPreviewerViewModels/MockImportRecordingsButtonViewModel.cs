/*
 * A ribbon button labelled Import Recordings, using the Import_Recordings_icon asset, with a
 * MockProjectAction passed to the RibbonButtonViewModel base constructor.
 */
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GUI.ViewModels.ProjectItemActionButtons;
using Avalonia.Platform;
using System;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockImportRecordingsButtonViewModel : RibbonButtonViewModel
{
    public MockImportRecordingsButtonViewModel() :base(
        "Import Recordings", 
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Import_Recordings_icon.png"))), 
        new MockProjectAction())
    {}
}
