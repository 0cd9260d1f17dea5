using Avalonia.Controls;

namespace GUI.Controls.TemplateControls
{
    /// <summary>
    /// Used for ProjectItemControls that are children of the the MultiSelectProjectItemGridControl.
    /// Allows setting ShowOnDisabled to true.
    /// </summary>
    public class MultiSelectProjectItemControl : ProjectItemControl
    {
        /// <summary>
        /// Set on each instance in the constructor, so every control of this type shows its tooltip
        /// while disabled without needing a style setter.
        /// </summary>
        public MultiSelectProjectItemControl()
        {
            //MUST have this, otherwise we see no tooltips on that exist on disabled controls, eg. We show tooltips for diabled ProjectItemCheckBoxes, so I can reord why they are disabled
            ToolTip.SetShowOnDisabled(this, true);
        }        
    }
}
