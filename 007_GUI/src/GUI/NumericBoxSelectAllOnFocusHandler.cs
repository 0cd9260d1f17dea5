/*
 * Selects all text in the text box inside a NumericSpinnerControl or NumericUpDown template
 * whenever it gains focus, using one class-wide handler that is added only once.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GUI.Styles.Custom_Controls;

namespace GUI.Utilities;

public static class NumericBoxSelectAllOnFocusHandler
{
    private static bool _registered;

    public static void RegisterClassHandlers()
    {
        // Repeated calls return here, so the class handler is never added twice.
        if (_registered)
        {
            return;
        }

        _registered = true;

        InputElement.GotFocusEvent.AddClassHandler<TextBox>(_onTextBoxGotFocus);
    }

    private static void _onTextBoxGotFocus(TextBox textBox, FocusChangedEventArgs eventArgs)
    {
        if (textBox.TemplatedParent is not (NumericSpinnerControl or NumericUpDown))
        {
            return;
        }

        Dispatcher.UIThread.Post(textBox.SelectAll);
    }
}
