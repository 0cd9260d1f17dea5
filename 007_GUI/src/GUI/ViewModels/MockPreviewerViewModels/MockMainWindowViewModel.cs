/*
 * A top-level window model that builds one mock model for each area: ribbon, project section, main
 * section, sidebar menu, status bar and loading overlay. It also has a save command that runs an
 * empty action. Each value is created once by an initializer and exposed through a get-only
 * property.
 */
using System.Windows.Input;
using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectSection;
using GUI.ViewModels.RibbonSection;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockMainWindowViewModel : IMainWindowViewModel
{
    public IRibbonSectionViewModel RibbonSecion { get; } = new MockRibbonSectionViewModel();
    public IProjectSectionViewModel ProjectSection { get; } = new MockProjectSectionViewModel();
    public IMainSectionViewModel MainSection { get; } = new MockMainSectionViewModel();
    public IMenuSidebarViewModel MenuSidebarViewModel { get; } = new MockSidebarMenu();
    public IStatusBarViewModel StatusBarViewModel { get; } = new MockStatusBarViewModel();
    public ILoadingPromptOverlayViewModel LoadingPromptOverlay { get; } = new MockLoadingPromptOverlayViewModel();
    public ICommand SaveProjectCommand { get; } = ReactiveCommand.Create(() => { });
}
