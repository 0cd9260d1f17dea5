/*
 * Sets the property the blockade summary is ordered by, and turns a repeated choice of the same
 * property into a direction toggle before the configuration is passed back to the widget.
 */
using WellaRia.Entities.SelectionCriteria;
using IdsInfrastructure.Services.Widget;

namespace Application.Services.Actions.WidgetActions
{
    public class ChangeBlockadeSummaryOrderingAction
    {
        private readonly BlockadeSummaryWidgetContext _blockadeSummaryWidget;

        public ChangeBlockadeSummaryOrderingAction(BlockadeSummaryWidgetContext blockadeSummaryWidget)
        {
            _blockadeSummaryWidget = blockadeSummaryWidget;
        }

        public void ChangeOrdering(PredicateProperty particleBlockadeProperty)
        {
            var config = _blockadeSummaryWidget.BlockadeSummaryConfiguration;
            var oldOrder = config.OrderedProperty;
            config.OrderedProperty = particleBlockadeProperty;

            // Choosing the current property again flips the direction; for example, ascending on
            // dwell time becomes descending. Choosing a different property keeps the existing
            // direction.
            if (oldOrder == particleBlockadeProperty)
            {
                config.OrderAscending = !config.OrderAscending;
            }

            _blockadeSummaryWidget.UpdateConfiguration(config);
        }
    }
}
