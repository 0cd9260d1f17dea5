/*
 * Creates the archive-import selection window, then sets its width and height from
 * WindowDefaultSizingService, which is given 640 by 600.
 */
using Avalonia.Controls;
using GUI.Services;

namespace GUI.Views
{
	public partial class SelectArchivesToImportDialogWindow : Window
	{
		public SelectArchivesToImportDialogWindow()
		{
			InitializeComponent();
			// Sizing runs after InitializeComponent, so these values replace any Width or Height
			// set in the markup.
			var sizes = WindowDefaultSizingService
				.GetWindowDimensionsCappedToWorkingArea(640, 600);

			Width = sizes.width;
			Height = sizes.height;
		}
	}
}
