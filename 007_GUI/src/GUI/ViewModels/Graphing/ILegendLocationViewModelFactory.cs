/*
 * Builds a legend location picker without any inputs.
 */
namespace GUI.ViewModels.Graphing;

public interface ILegendLocationViewModelFactory
{
    public ILegendLocationViewModel CreateLegendLocationViewModel();
}
