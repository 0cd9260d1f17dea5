/*
 * Avalonia window code-behind whose constructor only loads the window's XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace GUI.Views;

public partial class EditNameDialogWindow : Window
{
	public EditNameDialogWindow()
	{
		// Builds the controls declared in the paired XAML markup.
		InitializeComponent();
	}
}
