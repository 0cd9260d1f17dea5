/*
 * A ribbon button labelled Create New Project, with its icon and a MockProjectAction. Bitmap is
 * written with its full namespace because Avalonia.Media.Imaging is not imported in this file.
 */
using System;
using Avalonia.Media;
using Avalonia.Platform;
using Application.Services.Actions.ProjectActions;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCreateNewProjectButtonViewModel : RibbonButtonViewModel
{
    public MockCreateNewProjectButtonViewModel() : base(
        "Create New Project",
        new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Create_New_Project_icon.png"))),
        new MockProjectAction())
    {
    }
}
