using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using GUI.Services.UserInputPrompts;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using IdsInfrastructure.Services.BackgroundTasks;
using IdsInfrastructure.Services.Directories;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Opens an existing project.
    /// </summary>
    public class OpenProjectAction : IOpenProjectAction
    {
        private const string DefaultProjectName = "Project";
        private readonly IBackgroundTaskService m_BackgroundTaskService;
        private readonly IUserUnsavedChangesPrompt m_UserUnsavedChangesPrompt;
        private readonly IUserSelectProjectDirectoryPrompt m_UserSelectProjectDirectoryPrompt;
        private readonly IProjectContext m_ProjectContext;
        private readonly ILoadingPromptDialogWindowService m_LoadingPrompt;
        private readonly ILogger<OpenProjectAction> m_Logger;
        private readonly IErrorDialogWindowService m_ErrorDialogWindowService;
        private readonly IUserAcknowledgeProjectUpgradePrompt m_UserAcknowledgeProjectUpgradePrompt;
        private readonly IUserSelectProjectFromMultiplePrompt m_UserSelectProjectFromMultiplePrompt;
        private readonly IUserSelectArchivesToImportPrompt m_UserSelectArchivesToImportPrompt;
        private readonly IProjectDirectoryFactory m_ProjectDirectoryFactory;
        private readonly IImportRecordingsAction m_ImportRecordingsAction;
        private readonly IProjectFactory m_ProjectFactory;

        public OpenProjectAction(IBackgroundTaskService backgroundTaskService,
            IUserUnsavedChangesPrompt userUnsavedChangesPrompt, IUserSelectProjectDirectoryPrompt userSelectProjectDirectoryPrompt,
            IProjectContext projectContext, ILoadingPromptDialogWindowService loadingPrompt, ILogger<OpenProjectAction> logger, IErrorDialogWindowService errorDialogWindowService,
            IUserAcknowledgeProjectUpgradePrompt userAcknowledgeProjectUpgradePrompt, IUserSelectProjectFromMultiplePrompt userSelectProjectFromMultiplePrompt,
            IUserSelectArchivesToImportPrompt userSelectArchivesToImportPrompt, IProjectDirectoryFactory projectDirectoryFactory, IImportRecordingsAction importRecordingsAction, IProjectFactory projectFactory)
        {
            m_BackgroundTaskService = backgroundTaskService;
            m_UserUnsavedChangesPrompt = userUnsavedChangesPrompt;
            m_UserSelectProjectDirectoryPrompt = userSelectProjectDirectoryPrompt;
            m_ProjectContext = projectContext;
            m_LoadingPrompt = loadingPrompt;
            m_Logger = logger;
            m_ErrorDialogWindowService = errorDialogWindowService;
            m_UserAcknowledgeProjectUpgradePrompt = userAcknowledgeProjectUpgradePrompt;
            m_UserSelectProjectFromMultiplePrompt = userSelectProjectFromMultiplePrompt;
            m_UserSelectArchivesToImportPrompt = userSelectArchivesToImportPrompt;
            m_ProjectDirectoryFactory = projectDirectoryFactory;
            m_ImportRecordingsAction = importRecordingsAction;
            m_ProjectFactory = projectFactory;
        }

        public bool CanExecute()
        {
            return true;
        }

        public async Task ExecuteAsync()
        {
            // The whole flow runs on a thread-pool thread. Errors are caught inside, so the
            // returned task only faults if the finally block or the final error dialog throws.
            await Task.Run(async () =>
            {
                // Held outside the try so the import report can be shown after the finally block
                // has closed the loading prompt. It stays null if the import throws or never runs.
                ImportProblems? importProblems = null;
                // Declared outside the try so the finally block can dispose it. It is null unless
                // an import was started.
                System.Threading.CancellationTokenSource? cancellation = null;
                try
                {
                    m_Logger.LogInformation("Prompting user to select project directory to open.");

                    // The prompt opens before any user prompt. Every early return below still
                    // closes it through the finally block.
                    await m_LoadingPrompt.ShowLoadingPromptDialog("Opening Project...");

                    string projectDirectoryPath = await m_UserSelectProjectDirectoryPrompt.PromptUserAsync();
                    // Null or empty means the user cancelled. This is checked before the
                    // unsaved-changes prompt, so cancelling here never triggers a save.
                    if (string.IsNullOrEmpty(projectDirectoryPath))
                    {
                        m_Logger.LogInformation("User cancelled the open project prompt.");
                        return;
                    }

                    // if user has unsaved changes, prompt them to save or discard
                    if (m_ProjectContext.HasUnsavedChanges)
                    {
                        bool? shouldSave = await m_UserUnsavedChangesPrompt.PromptUserAsync();
                        // null is cancel,
                        // true is save then continue
                        // false is discard and continue
                        if (shouldSave == null)
                        {
                            // User cancelled the prompt, so we should not continue
                            m_Logger.LogInformation("User cancelled the unsaved changes prompt.");
                            return;
                        }

                        // Save the project if requested
                        if (shouldSave.Value)
                        {
                            m_LoadingPrompt.SetLoadingPromptText("Saving project...");
                            // Awaited so the save finishes before the current project is closed
                            // further down.
                            await m_BackgroundTaskService.StartSaveProjectBackgroundTask();
                        }
                    }

                    // Find existing project files in the chosen directory. Only archive files displayed if the
                    // project has not yet been loaded, so we can check for existing project files first and
                    // only then prompt the user about archive files (which we will import into the newly loaded project).
                    List<string> existingProjectFiles = m_ProjectDirectoryFactory
                        .GetExistingProjectFilePaths(projectDirectoryPath).ToList();

                    // Zero project files means a new project is created in the folder. One or more
                    // means an existing file is opened.
                    if (existingProjectFiles.Count == 0)
                    {
                        // No project files found. Create a new project there
                        m_Logger.LogInformation($"No existing project found in {projectDirectoryPath}. Creating a new project...");

                        m_LoadingPrompt.SetLoadingPromptText("Creating & opening project...");

                        // Use the name of the directory as the project name
                        string projectName = Path.GetFileName(Path.TrimEndingDirectorySeparator(projectDirectoryPath));

                        // Edge case guard: e.g. in the unlikely event of path being just a drive root
                        if (string.IsNullOrWhiteSpace(projectName)) projectName = DefaultProjectName;

                        // Create a brand new project & database file.
                        IProject newProject = m_ProjectFactory.CreateNewProject(projectDirectoryPath, projectName);

                        if (m_ProjectContext.ProjectContextIsSet) m_ProjectContext.CloseCurrentProject();
                        m_ProjectContext.SetCurrentProject(newProject);

                        m_Logger.LogInformation($"Project created at {projectDirectoryPath}.");
                    }
                    else
                    {
                        string projectFilePathToOpen;

                        // Check to see if there are multiple projects in the directory.
                        // If there are multiple projects, let the user choose which one to open.
                        if (existingProjectFiles.Count == 1)
                        {
                            // Only one project file found, so load that one
                            projectFilePathToOpen = existingProjectFiles.Single();
                        }
                        else
                        {
                            // Multiple project files found. Prompt the user to select one
                            m_Logger.LogInformation($"Multiple existing projects found in {projectDirectoryPath}. Prompting user to select one...");

                            string? selectedProjectFile = await m_UserSelectProjectFromMultiplePrompt.PromptUserAsync(existingProjectFiles);
                            // Cancelling returns before anything is closed, so the current project
                            // stays open.
                            if (string.IsNullOrEmpty(selectedProjectFile))
                            {
                                // User cancelled the selection prompt, so we should not continue
                                m_Logger.LogInformation($"User cancelled the project selection prompt.");
                                return;
                            }

                            projectFilePathToOpen = selectedProjectFile;
                        }

                        m_Logger.LogInformation($"Loading project with path {projectFilePathToOpen}...");
                        m_LoadingPrompt.SetLoadingPromptText("Opening Project...");

                        // Opening does not replace the current project yet. If this throws, the
                        // current project stays open.
                        IProject projectToOpen = m_ProjectFactory.OpenExistingProject(projectFilePathToOpen);

                        // Log project version
                        m_Logger.LogInformation($"Project version: {projectToOpen.ProjectVersion}");

                        var updates = projectToOpen.GetPendingUpdateMessages();
                        if (updates.Any())
                        {
                            m_Logger.LogInformation("Project has pending schema updates. Prompting user to acknowledge updates before upgrading...");

                            // A true result is treated as cancellation. Returning here happens
                            // before the current project is closed.
                            if (await m_UserAcknowledgeProjectUpgradePrompt.PromptUserToAcknowledgeUpgradeAsync(updates))
                            {
                                m_Logger.LogInformation("User cancelled the project upgrade. Project will not be opened.");
                                return;
                            }

                            m_Logger.LogInformation("Project update message acknowledged");

                            // Migrate here NOW, otherwise we might make a new project first.
                            projectToOpen.ApplyPendingUpdates();

                            m_Logger.LogInformation($"Upgraded project to version: {projectToOpen.ProjectVersion}");
                        }

                        // Close the current project if one is open
                        // This has the effect of swapping the project file being used BUT if we didn't acknowledge
                        // a project upgrade, we should not swap the project file.
                        if (m_ProjectContext.ProjectContextIsSet) m_ProjectContext.CloseCurrentProject();

                        // Set the SQLite file on the IDataContext to point to the selected file
                        m_ProjectContext.SetCurrentProject(projectToOpen);
                    }

                    // If the folder contains archive files from a previous export, prompt the user to import those recordings.
                    List<string> archiveFilePaths = m_ProjectDirectoryFactory
                        .GetArchiveFilePathsInDirectory(projectDirectoryPath).ToList();
                    if (archiveFilePaths.Count > 0)
                    {
                        // If the project (database) already contains recordings, skip the prompt entirely - the user
                        // is opening an existing project (probably a full backup <projectname>.slp next to the archive files),
                        // and importing from the folder would just add duplicate recordings of data they already have.
                        bool databaseAlreadyHasRecordings;
                        // Disposed before the user is prompted, so the unit of work is not held
                        // open during the dialog or the import.
                        using (IUnitOfWork checkUnitOfWork = m_ProjectContext.CreateUnitOfWork())
                        {
                            databaseAlreadyHasRecordings = checkUnitOfWork.RecordingRepository.GetAllRecordings().Any();
                        }

                        if (databaseAlreadyHasRecordings)
                        {
                            m_Logger.LogInformation($"Project already has recordings; leaving the {archiveFilePaths.Count} archive file(s) in the folder for the user to import if they want them.");
                        }
                        else
                        {
                            m_Logger.LogInformation($"Found {archiveFilePaths.Count} archive file(s) in {projectDirectoryPath}. Prompting user to choose which to import...");

                            IReadOnlyList<string>? selectedArchives = await m_UserSelectArchivesToImportPrompt.PromptUserAsync(archiveFilePaths);
                            // A null or empty selection skips the import entirely.
                            if (selectedArchives != null && selectedArchives.Count > 0)
                            {
                                m_Logger.LogInformation($"Importing {selectedArchives.Count} archive file(s)...");
                                m_LoadingPrompt.SetLoadingPromptText("Importing Recordings...");

                                // Explicit action, the user picked these from the dialog, so reveal the new recordings when done.
                                cancellation = new System.Threading.CancellationTokenSource();
                                m_LoadingPrompt.AllowCancellation(cancellation);
                                importProblems = await m_ImportRecordingsAction.ImportArchiveFilesAsync(selectedArchives, checkForDuplicates: true, cancellation.Token);
                            }
                            else
                            {
                                m_Logger.LogInformation("User chose not to import any of the archive files.");
                            }
                        }
                    }

                    m_Logger.LogInformation("Project loaded.");
                }
                catch (System.Exception ex)
                {
                    m_Logger.LogError(ex, "Error occurred while opening project.");
                    await m_ErrorDialogWindowService.OpenDialogWindowAsync("Error Opening Project", ex);
                }
                finally
                {
                    // Closed before the token source is disposed, so the dialog is gone before its
                    // source becomes invalid.
                    m_LoadingPrompt.CloseLoadingPromptDialog();
                    cancellation?.Dispose();
                }

                // Reached only after the loading prompt has closed, so the import report is not
                // shown behind it.
                if (importProblems != null)
                {
                    await m_ErrorDialogWindowService.OpenDialogWindowAsync(importProblems.Heading, importProblems.Message);
                }
            });
        }
    }
}
