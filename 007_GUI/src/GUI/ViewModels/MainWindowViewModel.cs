/*
 * Root view model for the main window. It gathers the ribbon, project, main and sidebar sections,
 * the status bar and the loading overlay, all supplied by the caller, and exposes them as
 * properties for the view to bind to. It also wraps the save-project action in an ICommand so the
 * window can start a save.
 */
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectSection;
using GUI.ViewModels.RibbonSection;

namespace GUI.ViewModels
{
    public class MainWindowViewModel : IMainWindowViewModel
    {

        public MainWindowViewModel(IRibbonSectionViewModel ribbonSectionViewModel, 
            IProjectSectionViewModel projectSectionViewModel, 
            IMainSectionViewModel mainSectionViewModel, 
            IMenuSidebarViewModel menuSidebarViewModel, 
            IStatusBarViewModel statusBarViewModel, 
            ILoadingPromptOverlayViewModel loadingPromptOverlayViewModel,
            SaveProjectAction saveProjectAction)
        {
            RibbonSecion = ribbonSectionViewModel;
            ProjectSection = projectSectionViewModel;
            MainSection = mainSectionViewModel;
            MenuSidebarViewModel = menuSidebarViewModel;
            StatusBarViewModel = statusBarViewModel;
            LoadingPromptOverlay = loadingPromptOverlayViewModel;
            // ProjectActionCommand starts the save without awaiting it, so invoking the command
            // returns while the save may still be running.
            SaveProjectCommand = new ProjectActionCommand(saveProjectAction);
        }

        public IRibbonSectionViewModel RibbonSecion { get; }
        public IProjectSectionViewModel ProjectSection { get; private set; }
        public IMainSectionViewModel MainSection { get; private set; }
        public IMenuSidebarViewModel MenuSidebarViewModel { get; }
        public IStatusBarViewModel StatusBarViewModel { get; }
        public ILoadingPromptOverlayViewModel LoadingPromptOverlay { get; }
        public ICommand SaveProjectCommand { get; }
    }
}
