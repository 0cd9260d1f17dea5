/*
 * Sets up the recording-filter dialog. After the markup loads, the window is sized from dimensions
 * that WindowDefaultSizingService returns for a 780 by 550 request. Once the control template is
 * applied, ResizingManager is attached to the window.
 */
using System.CodeDom.Compiler;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using GUI.Styles.Custom_Attached_Properties;
using Avalonia.Data;
using Avalonia.Data.Core;
using GUI.Services.WindowManipulation;
using GUI.ViewModels.Filters;
using GUI.ViewModels.DialogWindows;
using GUI.Services;

namespace GUI;

/// <summary>
/// A dialog window for setting recording explorer filters.
/// </summary>
public partial class SetRecordingFilterDialogWindow : Window
{
    /// <summary>
    /// Construct a SetRecordingFilterDialogWindow.
    /// </summary>
    public SetRecordingFilterDialogWindow()
    {
        InitializeComponent();

        (double width, double height) = WindowDefaultSizingService.GetScaledWindowDimensions(780.0, 550.0);

        // These assignments run after InitializeComponent, so they replace any Width or Height the
        // markup sets.
        Width = width;
        Height = height;
    }

    /// <inheritdoc />
    protected override void OnApplyTemplate( TemplateAppliedEventArgs e )
    {
        base.OnApplyTemplate( e );
        // This runs after the base call, so the template is already applied when ResizingManager
        // receives this window and its template arguments.
        ResizingManager.AttachResizeToWindow( this, e );
    }
}
