/*
 * Childless multi-select project item for previews, with the same fixed flags, name, summary
 * entries and mock indicators as MockMultiSelectProjectItemViewModel. It ends that mock's tree,
 * since its Children list starts empty and nothing adds to it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive;
using System.Windows.Input;
using GUI.ViewModels.MockPreviewerViewModels.ProjectSection;
using GUI.ViewModels.ProjectItems;
using WellaRia.DomainEvents.Recordings;
using WellaRia.ValueObjects;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels.ProjectItems;

public class MockMultiSelectProjectItemViewModel_NoChildren : IMultiSelectProjectItemViewModel
{
    public MockMultiSelectProjectItemViewModel_NoChildren()
    {
        // Runs and does nothing, so selecting the item changes no state.
        ItemSelectedCommand = ReactiveCommand.Create(() => { });

        IsEnabled = true;
        ItemSelected = true;
        ItemFiltered = true;
        // Three fixed pairs of strings, built anew for each instance.
        ProjectItemSummaryItems = new List<ProjectItemSummaryItem>
            { new ProjectItemSummaryItem("Summary 1", "Summary 1 content"), new ProjectItemSummaryItem("Summary 2", "Summary 2 content"), new ProjectItemSummaryItem("Summary 3", "Summary 3 content")};
        ItemName = "Mock Project Section Item";
        // An empty list of the narrower item interface, accepted because IEnumerable<T> is
        // covariant; a view iterating Children sees zero items.
        Children = new List<IMultiSelectProjectItemViewModel>();
        IsInSelection = true;
        FailedSoftConditionsIndicatorViewModel = new MockFailedSoftConditionsIndicatorViewModel();
        FailedHardConditionsIndicatorViewModel = new MockFailedHardConditionsIndicatorViewModel();
    }

    /// <summary>
    /// Empty accessors drop handlers, so no change is announced; every value is get-only and set
    /// once here.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
    public void Dispose()
    {
        throw new NotImplementedException();
    }

    public bool IsEnabled { get; }
    public bool ItemSelected { get; }
    public bool ItemFiltered { get; }
    public string ItemName { get; }
    public ICommand ItemSelectedCommand { get; }
    public IEnumerable<ProjectItemSummaryItem> ProjectItemSummaryItems { get; }
    public IEnumerable<IProjectItemViewModel> Children { get; }
    public IEnumerable<IProjectItemViewModel> Subsets { get; }
    public bool IsInSelection { get; }
    public IFailedConditionsIndicatorViewModel FailedHardConditionsIndicatorViewModel { get; }
    public IFailedConditionsIndicatorViewModel FailedSoftConditionsIndicatorViewModel { get; }
}
