/*
 * Avalonia user control whose code-behind only loads its markup-defined layout on construction.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using GUI.ViewModels.MainSection;

namespace GUI;

public partial class MainSectionControl : UserControl
{
    public MainSectionControl()
    {
        // Builds the control tree from the paired AXAML markup; named children exist only
        // afterward.
        InitializeComponent();
    }
}
