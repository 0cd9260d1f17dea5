using System;

namespace GUI.ViewModels.MockPreviewerViewModels;

/// <summary>
/// Fixed text for previewing the splash layout.
/// </summary>
public class MockSplashScreenViewModel : ISplashScreenViewModel
{
    public string Title { get; } = "Belvonia Data Suite 2";
    public string Version { get; } = "2.6.64";
    public string Copyright { get; } = "Copyright ©2026. Belvonia Science Ltd. All rights reserved";
}
