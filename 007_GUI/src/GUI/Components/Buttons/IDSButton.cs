/*
 * Extends the Avalonia Button with four styled properties that describe an optional glyph: its
 * text, brush, font size and margin. Each CLR property only wraps GetValue and SetValue on its
 * registered property, so values from styles, bindings or XAML go through the Avalonia property
 * system. No drawing happens in this class; a template or style has to read these properties to
 * show the glyph.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace GUI;

/// <summary>
/// Button with option to include glyph
/// </summary>
public class IDSButton : Button
{
    /// <summary>
    /// Nullable and registered without a default, so a button has no glyph until something sets
    /// one.
    /// </summary>
    public static readonly StyledProperty<string?> GlyphProperty =
        AvaloniaProperty.Register<IDSButton, string?>(nameof(Glyph));

    /// <summary>
    /// No default is given, so the brush stays null until a style or binding sets it, even though
    /// the type is not nullable.
    /// </summary>
    public static readonly StyledProperty<IBrush> GlyphForegroundProperty =
        AvaloniaProperty.Register<IDSButton, IBrush>(nameof(GlyphForeground));

    /// <summary>
    /// Falls back to 14 when nothing sets it.
    /// </summary>
    public static readonly StyledProperty<double> GlyphFontSizeProperty =
        AvaloniaProperty.Register<IDSButton, double>(nameof(GlyphFontSize), 14d);

    /// <summary>
    /// Defaults to a zero Thickness, which puts no space around the glyph.
    /// </summary>
    public static readonly StyledProperty<Thickness> GlyphMarginProperty =
        AvaloniaProperty.Register<IDSButton, Thickness>(nameof(GlyphMargin));

    public string? Glyph
    {
        get => GetValue(GlyphProperty);
        set => SetValue(GlyphProperty, value);
    }

    public IBrush GlyphForeground
    {
        get => GetValue(GlyphForegroundProperty);
        set => SetValue(GlyphForegroundProperty, value);
    }

    public double GlyphFontSize
    {
        get => GetValue(GlyphFontSizeProperty);
        set => SetValue(GlyphFontSizeProperty, value);
    }

    public Thickness GlyphMargin
    {
        get => GetValue(GlyphMarginProperty);
        set => SetValue(GlyphMarginProperty, value);
    }
}
