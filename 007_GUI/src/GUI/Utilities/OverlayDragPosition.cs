using System;
using Avalonia;

namespace GUI.Utilities;

public static class OverlayDragPosition
{
    /// <summary>
    /// Keeps an element dragged by its middle within its parent, measuring matters relative to the centred rest position.
    /// </summary>
    public static Point Clamp(Point offset, Size parent, Size element)
    {
        // For example, a parent 400 wide and an element 100 wide give ±150. A larger element gives
        // 0, which locks it at the centre.
        double limitX = Math.Max(0d, (parent.Width - element.Width) / 2d);
        double limitY = Math.Max(0d, (parent.Height - element.Height) / 2d);

        return new Point(Math.Clamp(offset.X, -limitX, limitX), Math.Clamp(offset.Y, -limitY, limitY));
    }
}
