namespace IdsInfrastructure.DataStructures.Widgets.Graphing;

/// <summary>
/// Hands out the colours of a fixed palette of distinct, opaque colours in turn, starting again after the last.
/// </summary>
public class ColourGenerator : IColourGenerator
{
    private static readonly string[] _palette =
    {
        "#FFF04B9E", "#FF1F77B4", "#FFFF7F0E", "#FF2CA02C", "#FFD62728",
        "#FF9467BD", "#FF8C564B", "#FF17BECF", "#FFBCBD22", "#FF7F7F7F"
    };

    private readonly object _lock = new();
    private int _nextIndex;

    public string GenerateNextColor()
    {
        lock (_lock)
        {
            var colour = _palette[_nextIndex];
            _nextIndex = (_nextIndex + 1) % _palette.Length;
            return colour;
        }
    }
}
