using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform;

namespace GUI.Services;

public static class WindowDefaultSizingService
{
    /// <summary>
    /// Reference monitor that the desired sizes are written for.
    /// </summary>
    private const double DefaultScreenWidth = 1920;
    private const double DefaultScreenHeight = 1080;

    /// <summary>
    /// Modal windows are capped to 90% of the logical working area.
    /// </summary>
    private const double WorkingAreaFraction = 0.9;

    /// <summary>
    /// Returns the desired dimensions scaled to the display the main window is currently on.
    /// Use this for windows whose minimum size represents content that must fit (e.g. the main window).
    /// May exceed the monitor's working area on small/high-DPI displays.
    /// </summary>
    public static (double width, double height) GetScaledWindowDimensions(double desiredWidth, double desiredHeight)
    {
        var screen = _getMainWindowScreen();
        // No desktop lifetime, no main window or no matching screen: the desired size is returned
        // unchanged.
        if (screen is null)
        {
            return (desiredWidth, desiredHeight);
        }

        return ScaleToWorkingArea(
            desiredWidth,
            desiredHeight,
            screen.WorkingArea.Width,
            screen.WorkingArea.Height,
            screen.Scaling);
    }

    /// <summary>
    /// Returns the desired dimensions capped to ~90% of the display the main window is currently on.
    /// Use this for modal windows (e.g. loading overlays) so they never overflow the screen.
    /// </summary>
    public static (double width, double height) GetWindowDimensionsCappedToWorkingArea(double desiredWidth, double desiredHeight)
    {
        var screen = _getMainWindowScreen();
        if (screen is null)
        {
            return (desiredWidth, desiredHeight);
        }

        return CapToWorkingArea(
            desiredWidth,
            desiredHeight,
            screen.WorkingArea.Width,
            screen.WorkingArea.Height,
            screen.Scaling);
    }

    /// <summary>
    /// Pure scaling math exposed for testing — converts reference-monitor dimensions to
    /// the equivalent logical dimensions on a monitor with the given working area and scale.
    /// </summary>
    public static (double width, double height) ScaleToWorkingArea(
        double desiredWidth,
        double desiredHeight,
        double workingAreaWidth,
        double workingAreaHeight,
        double screenScaling)
    {
        // Example: 960x540 on a 2560x1440 working area at scaling 2 gives scale 0.5. The width is
        // 2560*0.5/2 = 640, and the height is 1440*0.5/2 = 360.
        var scaleX = desiredWidth / DefaultScreenWidth;
        var scaleY = desiredHeight / DefaultScreenHeight;

        // The working area is in physical pixels, so dividing by scaling yields logical units.
        var width = workingAreaWidth * scaleX / screenScaling;
        var height = workingAreaHeight * scaleY / screenScaling;

        return (width, height);
    }

    /// <summary>
    /// Pure cap math exposed for testing — clamps the desired dimensions to ~90% of the
    /// monitor's working area.
    /// </summary>
    public static (double width, double height) CapToWorkingArea(
        double desiredWidth,
        double desiredHeight,
        double workingAreaWidth,
        double workingAreaHeight,
        double screenScaling)
    {
        // Example: 1920x1080 at scaling 1.5 is 1280x720 logical, so the cap is 1152x648. Smaller
        // desired sizes pass through unchanged.
        var maxWidth = (workingAreaWidth / screenScaling) * WorkingAreaFraction;
        var maxHeight = (workingAreaHeight / screenScaling) * WorkingAreaFraction;

        return (Math.Min(desiredWidth, maxWidth), Math.Min(desiredHeight, maxHeight));
    }

    private static Screen? _getMainWindowScreen()
    {
        // Only the classic desktop lifetime exposes MainWindow; other lifetimes yield null.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop
            && desktop.MainWindow is { } mainWindow)
        {
            return mainWindow.Screens?.ScreenFromWindow(mainWindow);
        }

        return null;
    }
}
