/*
 * Builds LegendLocationViewModel instances that all use the one button factory given here, each
 * starting with the requested legend position selected.
 */
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.Graphing;

public class LegendLocationViewModelFactory:ILegendLocationViewModelFactory
{
    private ILegendLocationButtonFactory _buttonFactory;

    public LegendLocationViewModelFactory(ILegendLocationButtonFactory buttonFactory)
    {
        _buttonFactory = buttonFactory;
    }
    
    public ILegendLocationViewModel CreateLegendLocationViewModel(LegendPosition selectedLegendPosition)
    {
        return new LegendLocationViewModel(_buttonFactory, selectedLegendPosition);
    }

}
