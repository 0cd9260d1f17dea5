/*
 * Leaf project section item for previews, shaped like MockProjectSectionItemViewModel: an enabled,
 * selected, filtered recording with an icon, three summary entries and an empty context menu. It
 * has no children, so it can serve as the child of the other mock without starting a recursive
 * chain of constructors. Drag and drop is inert, since CanBeDroppedOn refuses every target and
 * MoveRelativeToAsync finishes without moving anything.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.Services.MockServices;
using GUI.ViewModels.ProjectItems;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels.ProjectItems;

public class MockProjectSectionItemViewModel_NoChildren : IProjectSectionItemViewModel
{
    /// <summary>
    /// Fixed true; the select commands below do nothing, so it never changes.
    /// </summary>
    public bool EffectiveIsSelected { get; } = true;
    public ICommand SelectOnlyThisItemCommand { get; } = ReactiveCommand.Create(() => { });
    public ICommand SelectForContextMenuCommand { get; } = ReactiveCommand.Create(() => { });

    public MockProjectSectionItemViewModel_NoChildren()
    {
        ItemSelectedCommand = ReactiveCommand.Create(() => { });
        // Opens the asset and decodes a new bitmap for each instance.
        ItemTypeIcon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/RecordingIcon.png")));
        DisplayItemInContextButtonViewModel = new MockAddWidgetButtonButton();
        ContextMenuItemViewModels = new List<ProjectItemContextMenuItemViewModel>();

        IsEnabled = true;
        ItemSelected = true;
        ItemFiltered = true;
        ProjectItemSummaryItems = new List<ProjectItemSummaryItem>
            { new ProjectItemSummaryItem("Summary 1", "Summary 1 content"), new ProjectItemSummaryItem("Summary 2", "Summary 2 content"), new ProjectItemSummaryItem("Summary 3", "Summary 3 content")};
        ItemName = "Mock Project Section Item";
        // Array.Empty returns a shared zero-length array, so each instance reports no children
        // without allocating a list.
        Children = Array.Empty<IProjectItemViewModel>();
        ContextMenuItemViewModels = new List<ProjectItemContextMenuItemViewModel>();
    }
    
    public ICommand ItemSelectedCommand { get; }
    public Avalonia.Media.IImage? ItemTypeIcon { get; }
    public IDisplayItemInWidgetButtonViewModel DisplayItemInContextButtonViewModel { get; }
    public IList<ProjectItemContextMenuItemViewModel> ContextMenuItemViewModels { get; }

    /// <summary>
    /// Pairs the Recording type with 0L through a target-typed new.
    /// </summary>
    public ProjectItemHandle ProjectItemHandle { get; } =
        new(typeof(Recording), 0L);
    public bool IsEnabled { get; }
    public bool ItemSelected { get; }
    public bool ItemFiltered { get; }
    public string ItemName { get; set; }
    public IEnumerable<ProjectItemSummaryItem> ProjectItemSummaryItems { get; }
    public IEnumerable<IProjectItemViewModel> Children { get; }
    public IEnumerable<IProjectItemViewModel> Subsets { get; }
    /// <summary>
    /// IsInMultiSelection, ToggleMultiSelectionCommand and ReorderSection are never assigned, so
    /// they keep the defaults false, null and null.
    /// </summary>
    public bool IsInMultiSelection { get; }
    public ICommand ToggleMultiSelectionCommand { get; }
    public RecordingType? ReorderSection { get; }

    /// <summary>
    /// Returns false for every target, so the item never accepts a drop.
    /// </summary>
    public bool CanBeDroppedOn(IProjectSectionItemViewModel target)
    {
        return false;
    }

    /// <summary>
    /// Completes at once without reordering, so an awaiting caller continues immediately.
    /// </summary>
    public Task MoveRelativeToAsync(IProjectSectionItemViewModel target, bool placeAfterTarget)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Empty accessors drop handlers, so no change is announced.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
    public void Dispose()
    {
        throw new NotImplementedException();
    }
}
