using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectSection;
using GUI.ViewModels.RibbonSection;
using System.Windows.Input;

namespace GUI.ViewModels;

/// <summary>
/// Viewmodel representing the main component view for the application
/// </summary>
public interface IMainWindowViewModel
{
    /// <summary>
    /// Viewmodel representing the ribbon component of the main window viewmodel
    /// </summary>
    IRibbonSectionViewModel RibbonSecion { get; }

    /// <summary>
    /// Viewmodel representing the Project section of the Main Window ViewModel
    /// </summary>
    IProjectSectionViewModel ProjectSection { get; }

    /// <summary>
    /// View Model representing the main section of the Main Window ViewModel
    /// </summary>
    IMainSectionViewModel MainSection { get; }

    /// <summary>
    /// Gets the view model for the menu sidebar
    /// </summary>
    IMenuSidebarViewModel MenuSidebarViewModel { get; }

    /// <summary>
    /// Gets the viewmodel for the status bar
    /// </summary>
    IStatusBarViewModel StatusBarViewModel { get; }

    /// <summary>
    /// Stores information about what to display for the loading prompt when the user must wait
    /// </summary>
    ILoadingPromptOverlayViewModel LoadingPromptOverlay { get; }

    /// <summary>
    /// Gets the command to save the project
    /// </summary>
    ICommand SaveProjectCommand { get; }
}
