/*
 * Templated control that exposes a histogram configuration editor view model through a nullable
 * styled ViewModel property for its template to bind to; it has no logic of its own.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using GUI.ViewModels.Graphing;

namespace GUI;

public class HistogramConfigEditorControl : TemplatedControl
{
    public static readonly StyledProperty<HistogramConfigEditorViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<HistogramConfigEditorControl, HistogramConfigEditorViewModel?>(nameof(ViewModel));

    public HistogramConfigEditorViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }
}
