/*
 * An Avalonia window whose constructor only builds the controls declared in its paired XAML.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GUI.Views
{
    public partial class ConfirmDeleteProjectItemDialogWindow : Window
    {
        public ConfirmDeleteProjectItemDialogWindow()
        {
            // Loads the XAML layout; without this call the window opens with no content.
            this.InitializeComponent();
        }
    }
}
