using Avalonia.Controls.Primitives;

namespace GUI.Styles.Custom_Controls;

/// <summary>
/// The numeric spinner control (its file is missing; only NumericBoxSelectAllOnFocusHandler names it, no markup uses it).
/// </summary>
public class NumericSpinnerControl : TemplatedControl
{
}
