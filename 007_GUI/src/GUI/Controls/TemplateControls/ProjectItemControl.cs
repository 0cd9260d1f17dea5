/*
 * A button for a project item with a two-way attached IsSelected flag, which is mirrored into a
 * ":selected" pseudo-class for styling. A right-button press also runs the selection command of
 * the item's view model, after the normal button press handling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using GUI.ViewModels.ProjectItems;

namespace GUI.Controls.TemplateControls;

public class ProjectItemControl : Button
{
    public static readonly AttachedProperty<bool> IsSelectedProperty;

    static ProjectItemControl()
    {

        IsSelectedProperty =
            AvaloniaProperty.RegisterAttached<ProjectItemControl, Button, bool>(
                "IsSelected",
                false,
                false,
                BindingMode.TwoWay);

        // The handler is registered only for ProjectItemControl, so setting the flag on another
        // Button stores the value but sets no pseudo-class.
        IsSelectedProperty.Changed.AddClassHandler<ProjectItemControl>((x, e) => x.PseudoClasses.Set(":selected", e.NewValue is true));
    }

    public static bool GetIsSelected(Button element)
    {
        return element.GetValue(IsSelectedProperty);
    }

    public static void SetIsSelected(Button element, bool value)
    {
        element.SetValue(IsSelectedProperty, value);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        // DataContext must be an IProjectItemViewModel here; a null context throws, and a context
        // of another type makes the cast fail.
        if (e.Properties.IsRightButtonPressed)
        {
            ((IProjectItemViewModel)DataContext!).ItemSelectedCommand.Execute(null);
        }
    }
}
