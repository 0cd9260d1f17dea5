/*
 * Builds the six legend position buttons, pairing each LegendPosition with the label shown on the
 * button. Each call returns a new button view model, so a caller that needs one shared instance
 * must keep the result itself.
 */
using WellaRia.Other.Widgets;

namespace GUI.ViewModels.Graphing;

public class LegendLocationButtonFactory:ILegendLocationButtonFactory
{
    public ILegendLocationButtonViewModel CreateTopLeftButton()
    {
        return new LegendLocationButtonViewModel(LegendPosition.UpperLeft, "Top Left");
    }
    
    public ILegendLocationButtonViewModel CreateTopRightButton()
    {
        return new LegendLocationButtonViewModel(LegendPosition.UpperRight, "Top Right");
    }

    public ILegendLocationButtonViewModel CreateTopCenterButton()
    {
        return new LegendLocationButtonViewModel(LegendPosition.UpperCenter,"Top Center");
    }

    public ILegendLocationButtonViewModel CreateBottomLeftButton()
    {
        // The bottom row uses the shorter "Bot" prefix in its labels, while the top row spells out
        // "Top".
        return new LegendLocationButtonViewModel(LegendPosition.LowerLeft,"Bot Left");
    }
    
    public ILegendLocationButtonViewModel CreateBottomRightButton()
    {
        return new LegendLocationButtonViewModel(LegendPosition.LowerRight,"Bot Right");
    }
    
    public ILegendLocationButtonViewModel CreateBottomCenterButton()
    {
        return new LegendLocationButtonViewModel(LegendPosition.LowerCenter,"Bot Center");
    }
}
