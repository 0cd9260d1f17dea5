namespace IdsInfrastructure.DataStructures.Widgets.Graphing;

/// <summary>
/// Gives each new graph item its colour.
/// </summary>
public interface IColourGenerator
{
    /// <returns>The next colour, as Avalonia hex "#AARRGGBB".</returns>
    string GenerateNextColor();
}
