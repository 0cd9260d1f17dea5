/*
 * Declares a factory that builds a legend-location view model from a selected legend position.
 */
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.Graphing;

public interface ILegendLocationViewModelFactory
{
    public ILegendLocationViewModel CreateLegendLocationViewModel(LegendPosition selectedLegendPosition);
}
