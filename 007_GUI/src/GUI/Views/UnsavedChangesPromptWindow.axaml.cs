/*
 * Code-behind for the prompt window; the constructor only loads the window's XAML-defined content.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace GUI.Views;

public partial class UnsavedChangesPromptWindow : Window
{
    public UnsavedChangesPromptWindow()
    {
        InitializeComponent();
    }
}
