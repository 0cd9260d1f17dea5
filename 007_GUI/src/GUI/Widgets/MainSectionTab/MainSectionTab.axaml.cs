/*
 * Templated control holding a tab view model in a nullable styled Tab property so its template can
 * bind to it.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using GUI.ViewModels.MainSection;

namespace GUI;

public class MainSectionTab : TemplatedControl
{
    public static readonly StyledProperty<ITabViewModel?> TabProperty =
        AvaloniaProperty.Register<MainSectionTab, ITabViewModel?>(nameof(Tab));

    public ITabViewModel? Tab
    {
        get => GetValue(TabProperty);
        set => SetValue(TabProperty, value);
    }
}
