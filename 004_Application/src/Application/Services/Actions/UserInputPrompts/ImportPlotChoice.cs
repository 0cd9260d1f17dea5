/*
 * Holds the user's import plot decision: a new plot, a cancel, or adding to an existing plot,
 * where only AddToPlot carries a tab.
 */
using IdsInfrastructure.Services.Tabs;

namespace Application.Services.Actions.UserInputPrompts
{
    public sealed record ImportPlotChoice(ImportPlotChoiceKind Kind, TabHandle? Tab)
    {
        public static readonly ImportPlotChoice NewPlot = new(ImportPlotChoiceKind.NewPlot, null);
        public static readonly ImportPlotChoice Cancelled = new(ImportPlotChoiceKind.Cancelled, null);
        public static ImportPlotChoice AddToPlot(TabHandle tab) => new(ImportPlotChoiceKind.AddToPlot, tab);
    }
}
