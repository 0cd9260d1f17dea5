/*
 * A project-section model for an open project named Mock Project. Each of the four recording and
 * measurement lists holds one MockProjectSectionItemViewModel. The open-project button and the
 * edit-name command run empty actions. A DetailsWidgetViewModel titled Details is built over a
 * MockSummaryWidgetContext. All values are set by initializers, and the PropertyChanged accessors
 * drop subscribers, so views never receive an update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.MockPreviewerViewModels.ProjectItems;
using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockProjectSectionViewModel : IProjectSectionViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
    /// <summary>
    /// Each list is a one-element array, so its length is fixed at one.
    /// </summary>
    public IEnumerable<IProjectSectionItemViewModel> CalibrationRecordings { get; } =
        new[] { new MockProjectSectionItemViewModel() };

    public IEnumerable<IProjectSectionItemViewModel> SampleRecordings { get; } =
        new[] { new MockProjectSectionItemViewModel() };

    public IEnumerable<IProjectSectionItemViewModel> CalibrationMeasurements { get; } =
        new[] { new MockProjectSectionItemViewModel() };

    public IEnumerable<IProjectSectionItemViewModel> CalibratedMeasurements { get; } =
        new[] { new MockProjectSectionItemViewModel() };

    public IButtonViewModel OpenProjectButton { get; } = new ButtonViewModel(
        ReactiveCommand.Create(() => { }),
        new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Open_Project_icon.png"))),
        null,
        "Open / Create Project");

    public ICommand EditProjectNameCommand { get; } = ReactiveCommand.Create(() => { });
    public string ProjectName { get; } = "Mock Project";
    public bool ProjectOpen { get; } = true;
    /// <summary>
    /// Receives a new base SynchronizationContext, whose Post queues work to the thread pool rather
    /// than the UI thread, and the clipboard service that ignores text.
    /// </summary>
    public DetailsWidgetViewModel DetailsWidgetViewModel { get; } = new(
        new MockSummaryWidgetContext(), 
        "Details",
        new SynchronizationContext(),
        new MockClipboardService()
    );
    public bool IsBusy { get; }
    public bool ShowDetails { get; } = true;
}
