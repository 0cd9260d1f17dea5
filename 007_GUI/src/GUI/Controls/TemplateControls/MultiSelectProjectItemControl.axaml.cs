/*
 * A project item button whose tooltip still appears while the control is disabled.
 */
namespace GUI.Controls.TemplateControls;

public class MultiSelectProjectItemControl : ProjectItemControl
{
    public MultiSelectProjectItemControl()
    {
        Avalonia.Controls.ToolTip.SetShowOnDisabled(this, true);
    }
}
