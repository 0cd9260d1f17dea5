/*
 * A ribbon button labelled Open Project, with the Open_Project_icon asset and a MockProjectAction.
 * Bitmap is fully qualified here.
 */
using System;
using Avalonia.Media;
using Avalonia.Platform;
using Application.Services.Actions.ProjectActions;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockOpenProjectButtonViewModel : RibbonButtonViewModel
{
    public MockOpenProjectButtonViewModel() : base(
        "Open Project",
        new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Open_Project_icon.png"))),
        new MockProjectAction())
    {
    }
}
