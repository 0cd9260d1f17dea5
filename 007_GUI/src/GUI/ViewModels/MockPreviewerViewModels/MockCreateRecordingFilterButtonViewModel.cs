/*
 * A ribbon button labelled Edit Filters, built with a MockProjectAction. Its image is filter.png.
 * The %20 in the URI is the encoded space in the Placeholder Assets folder name.
 */
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GUI.ViewModels.ProjectItemActionButtons;
using Avalonia.Platform;
using System;
using ReactiveUI;
using WellaRia.Entities;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCreateRecordingFilterButtonViewModel : RibbonButtonViewModel
{
    public MockCreateRecordingFilterButtonViewModel() :base(
        "Edit Filters", 
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Placeholder%20Assets/filter.png"))), 
        new MockProjectAction())
    {}
}
