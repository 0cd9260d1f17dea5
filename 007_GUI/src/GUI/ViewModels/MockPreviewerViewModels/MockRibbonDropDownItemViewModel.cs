/*
 * Adds nothing to its base item; it only gives previews a type.
 */
using GUI.ViewModels.ProjectItemActionButtons;
using WellaRia;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockRibbonDropDownItemViewModel : RibbonDropdownButtonItemViewModel
{
}
