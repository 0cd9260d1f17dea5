/*
 * Visible, non-failed condition indicator for previews with no messages and a soft-conditions
 * icon.
 */
using System.ComponentModel;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.ProjectItems;

namespace GUI.ViewModels.MockPreviewerViewModels.ProjectSection;

public class MockFailedSoftConditionsIndicatorViewModel : IFailedConditionsIndicatorViewModel
{
    /// <summary>
    /// Returns a new empty list on each read, so a bound view shows no messages.
    /// </summary>
    public List<string> FailedConditionMessages => [];
    public bool IndicatorVisible => true;
    public bool IsFailed => false;
    /// <summary>
    /// Loads and decodes the asset again on every read.
    /// </summary>
    public IImage Icon => new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/Brirorex_ISD2_soft_conditions_icon_V1.png")));

    public event PropertyChangedEventHandler? PropertyChanged;

    public void Dispose()
    {
    }
}
