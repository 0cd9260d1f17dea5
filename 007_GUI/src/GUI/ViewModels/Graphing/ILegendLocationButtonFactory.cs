/*
 * Factory for the six legend position buttons, three along the top edge and three along the
 * bottom.
 */
namespace GUI.ViewModels.Graphing;

public interface ILegendLocationButtonFactory
{
    public ILegendLocationButtonViewModel CreateTopLeftButton();

    public ILegendLocationButtonViewModel CreateTopRightButton();
    
    public ILegendLocationButtonViewModel CreateTopCenterButton();
    
    public ILegendLocationButtonViewModel CreateBottomLeftButton();
    
    public ILegendLocationButtonViewModel CreateBottomRightButton();
    
    public ILegendLocationButtonViewModel CreateBottomCenterButton();
}
