namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     The user's answer to where imported recordings are plotted (see <see cref="ImportPlotChoice"/>).
    /// </summary>
    public enum ImportPlotChoiceKind
    {
        NewPlot,
        AddToPlot,
        Cancelled
    }
}
