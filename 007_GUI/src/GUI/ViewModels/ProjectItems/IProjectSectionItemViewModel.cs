/*
 * Project tree item with an icon, a display button, a context menu and selection commands,
 * identified by its handle. Items can be reordered: CanBeDroppedOn tests a target and
 * MoveRelativeToAsync moves the item relative to it. ReorderSection is a nullable recording type.
 * TestFailureTypes names the hard and soft failure kinds.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Avalonia.Media;
using WellaRia.DomainEvents.Recordings;
using WellaRia.ValueObjects;
using System.Threading.Tasks;

namespace GUI.ViewModels.ProjectItems;

public interface IProjectSectionItemViewModel : IProjectItemViewModel
{
    public IImage ItemTypeIcon { get; }

    public IDisplayItemInWidgetButtonViewModel DisplayItemInContextButtonViewModel { get; }

    public IList<ProjectItemContextMenuItemViewModel> ContextMenuItemViewModels { get; }
    public bool IsInMultiSelection { get; }
    public bool EffectiveIsSelected { get; }

    public ICommand SelectOnlyThisItemCommand { get; }
    public ICommand SelectForContextMenuCommand { get; }
    public ICommand ToggleMultiSelectionCommand { get; }

    public ProjectItemHandle ProjectItemHandle { get; }
    public RecordingType? ReorderSection { get; }
    bool CanBeDroppedOn(IProjectSectionItemViewModel target);
    /// <summary>
    /// A placeAfterTarget value of true puts the item after the target, and false puts it before.
    /// </summary>
    public Task MoveRelativeToAsync(IProjectSectionItemViewModel target, bool placeAfterTarget);
}

public enum TestFailureTypes
{
    HardFailure,
    SoftFailure
}
