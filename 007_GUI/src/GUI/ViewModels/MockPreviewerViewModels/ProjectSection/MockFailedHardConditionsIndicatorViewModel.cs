/*
 * Condition indicator for previews that is always visible and failed, listing two fixed messages,
 * the second very long.
 */
using System.ComponentModel;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.ProjectItems;

namespace GUI.ViewModels.MockPreviewerViewModels.ProjectSection;

public class MockFailedHardConditionsIndicatorViewModel : IFailedConditionsIndicatorViewModel
{
    /// <summary>
    /// The expression body builds a new list on each read.
    /// </summary>
    public List<string> FailedConditionMessages => ["failed condition 1", "reeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeally long fail message"];
    public bool IndicatorVisible => true;
    public bool IsFailed => true;
    
    /// <summary>
    /// Opens the asset and decodes a new bitmap on every read.
    /// </summary>
    public IImage Icon => new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Brirorex_ISD2_hard_conditions_icon_V1.png")));

    /// <summary>
    /// Declared but not raised in this class.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    public void Dispose()
    {
    }
}
