/*
 * Adds nothing to ProjectItemControl and inherits its selection flag and right-click behaviour
 * unchanged.
 */
using Avalonia.Controls;
using Avalonia.Input;
using GUI.ViewModels.ProjectItems;

namespace GUI.Controls.TemplateControls;

public class ProjectSectionItemControl : ProjectItemControl
{

}
