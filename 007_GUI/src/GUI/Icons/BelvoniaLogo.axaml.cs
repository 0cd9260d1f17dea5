/*
 * A user control whose visuals come entirely from its paired markup file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;

namespace GUI.Icons;

public partial class BelvoniaLogo : UserControl {
    #region Construction

    public BelvoniaLogo() {
        // Loads the markup; without this call the control shows nothing.
        this.InitializeComponent();
    }

    #endregion
}
