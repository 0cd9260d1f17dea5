/*
 * Moves the blockade summary one page forward or back by changing the page index in its
 * configuration and handing that configuration back through UpdateConfiguration.
 */
using IdsInfrastructure.Services.Widget;

namespace Application.Services.Actions.WidgetActions
{
    public class ChangeBlockadeSummaryPageAction
    {
        private readonly BlockadeSummaryWidgetContext _blockadeSummaryWidget;
        public ChangeBlockadeSummaryPageAction(BlockadeSummaryWidgetContext blockadeSummaryWidget)
        {
            _blockadeSummaryWidget = blockadeSummaryWidget;
        }

        public void GoToNextPage()
        {
            var configuration = _blockadeSummaryWidget.BlockadeSummaryConfiguration;
            // Each call shifts the index by exactly one before the update call.
            ++configuration.CurrentPageIndex;
            _blockadeSummaryWidget.UpdateConfiguration(configuration);
        }

        public void GoToPreviousPage()
        {
            var configuration = _blockadeSummaryWidget.BlockadeSummaryConfiguration;
            --configuration.CurrentPageIndex;
            _blockadeSummaryWidget.UpdateConfiguration(configuration);
        }
    }
}
