/*
 * A button for project items that carries an attachable IsSelected flag and turns a right-click
 * into a view-model command. The flag is mirrored into the ":selected" pseudo-class so styles can
 * react to it. Section items run their context-menu selection command, and other project items run
 * their item-selected command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using GUI.ViewModels.ProjectItems;

namespace GUI.Controls.TemplateControls;

public class ProjectItemControl : Button
{
    public static readonly AttachedProperty<bool> IsSelectedProperty = 
        AvaloniaProperty.RegisterAttached<ProjectItemControl, Button, bool>("IsSelected");

    static ProjectItemControl()
    {
        // The handler is registered for ProjectItemControl only, so a plain Button holding the
        // attached value does not get the pseudo-class.
        IsSelectedProperty.Changed.AddClassHandler<ProjectItemControl>(
            (x, e) => x.PseudoClasses.Set(":selected", e.NewValue is true)
        );
    }
    
    public static bool GetIsSelected(Button element) => element.GetValue(IsSelectedProperty);
    public static void SetIsSelected(Button element, bool value) => element.SetValue(IsSelectedProperty, value);
    
    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (e.Properties.IsRightButtonPressed)
        {
            // The section check comes first, so a data context that matches both interfaces runs
            // only the context-menu command.
            if (DataContext is IProjectSectionItemViewModel sectionVm) sectionVm.SelectForContextMenuCommand.Execute(null);
            else if (DataContext is IProjectItemViewModel vm) vm.ItemSelectedCommand.Execute(null);
        }
    }
}
