using Avalonia.Controls;
using Avalonia.Interactivity;
using GUI.Translators;
using GUI.ViewModels.Dialogs;

namespace GUI.Views;

public partial class CreateCalibratedMeasurementDialogWindow : Window
{
	public CreateCalibratedMeasurementDialogWindow()
	{
		InitializeComponent();
	}
}
