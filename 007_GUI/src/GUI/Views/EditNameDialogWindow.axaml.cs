using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace GUI.Views;

public class EditNameDialogWindow : Window
{
	internal TextBox Part_GroupNameTextBox;

	public EditNameDialogWindow()
	{
		InitializeComponent();
	}

	[ExcludeFromCodeCoverage]
	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}

		Part_GroupNameTextBox = this.FindNameScope()?.Find<TextBox>("Part_GroupNameTextBox");
	}
}
