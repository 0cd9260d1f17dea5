/*
 * Avalonia window whose content comes entirely from its paired markup file.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GUI.Views;

public partial class CreateCalibratedMeasurementDialogWindow : Window
{
	public CreateCalibratedMeasurementDialogWindow()
	{
		// Loads the markup; controls exist only after this call.
		InitializeComponent();
	}
}
