/*
 * Project item row for multi-selection lists that carries its selection flag and its hard and soft
 * failure indicators.
 */
namespace GUI.ViewModels.ProjectItems;

public interface IMultiSelectProjectItemViewModel : IProjectItemViewModel
{
    public bool IsInSelection { get; }
    public IFailedConditionsIndicatorViewModel FailedHardConditionsIndicatorViewModel { get; }
    public IFailedConditionsIndicatorViewModel FailedSoftConditionsIndicatorViewModel { get; }
}
