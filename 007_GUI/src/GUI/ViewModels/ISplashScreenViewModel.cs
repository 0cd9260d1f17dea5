using Avalonia.Media;
using Avalonia.Media.Imaging;
using IdsInfrastructure;
using System;

namespace GUI.ViewModels
{
    /// <summary>
    /// Read-only display strings for the splash screen.
    /// </summary>
    public interface ISplashScreenViewModel
    {
        public string Title { get; }
        public string Version { get; }
        public string Copyright { get; }
    }
}
