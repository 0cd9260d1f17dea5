/*
 * Lets the user drag the dialog window by pressing on the outer border declared in its markup.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace GUI
{
    public partial class LoadingPromptDialogWindow : Window
    {
        private void _onBorderClicked(object sender, PointerPressedEventArgs e)
        {
            // Only a left-button press starts the move, and BeginMoveDrag needs the pointer event
            // that began it.
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
                this.BeginMoveDrag(e);
        }

        public LoadingPromptDialogWindow()
        {
            InitializeComponent();
            var outerBorder = this.FindControl<Border>("Part_OuterBorder");

            // Fails at construction if the markup lacks the named border, so a renamed element
            // shows up at once.
            if (outerBorder == null)
                throw new System.NullReferenceException("OuterBorder not found in LoadingPromptDialogWindow.axaml");

            outerBorder.PointerPressed += _onBorderClicked;
            
        }
    }
}
