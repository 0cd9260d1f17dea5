/*
 * Window whose code only builds its markup-defined layout when constructed, adding no handlers or
 * state of its own.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Controls;
using Avalonia.Input;
using GUI.ViewModels;

namespace GUI.Views;

public partial class KeepCancelledImportDialogWindow : Window
{
    public KeepCancelledImportDialogWindow()
    {
        InitializeComponent();
    }
    
}
