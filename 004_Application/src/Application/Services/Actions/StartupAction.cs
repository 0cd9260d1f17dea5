/*
 * Runs the application's startup sequence. It first makes sure a persisted user configuration
 * exists. It then offers to recover the project left in the last working directory, and otherwise
 * resets the stored project paths and opens the project named by the first process argument. The
 * recovery path and the argument path share the same upgrade step: pending update messages are
 * shown and the updates applied before the project becomes current in the project context. A
 * loading dialog is shown while a project opens, and the finally block closes it. Any exception is
 * logged and ends the process with exit code 1.
 */
using IdsInfrastructure.Services.Project;
using Microsoft.Extensions.Logging.Abstractions;
using System.Linq;
using Microsoft.Extensions.Logging;
using IdsInfrastructure.Services.Windows;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.IdsConfiguration;
using System.IO.Abstractions;
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Services.Projects;
using GUI.Services;

namespace Application.Services.Actions
{
    public class StartupAction
    {
        private readonly ILogger<StartupAction> _logger;
        private readonly IUserConfigRepository _userConfigRepository;
        private readonly IUserConfigFactory _userConfigFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IRecoverLastProjectPrompt _recoverLastProjectPrompt;
        private readonly IProjectContext _projectContext;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IExecutableVersioningInformationService _versioningInformationService;
        private readonly IUserAcknowledgeProjectUpgradePrompt _userAcknowledgeProjectUpgradePrompt;
        private readonly IProjectFactory _projectFactory;

        /// <summary>
        /// Every collaborator is injected and only stored here; no work happens until
        /// ExecuteStartupRoutineAsync is called.
        /// </summary>
        public StartupAction(ILogger<StartupAction> logger, IUserConfigRepository userConfigRepository, IUserConfigFactory userConfigFactory, IFileSystem fileSystem, IRecoverLastProjectPrompt recoverLastProjectPrompt, IProjectContext projectContext, ILoadingPromptDialogWindowService loadingPrompt, IExecutableVersioningInformationService versioningInformationService, IUserAcknowledgeProjectUpgradePrompt userAcknowledgeProjectUpgradePrompt, IProjectFactory projectFactory)
        {
                _logger = logger;
                _userConfigRepository = userConfigRepository;
                _userConfigFactory = userConfigFactory;
                _fileSystem = fileSystem;
                _recoverLastProjectPrompt = recoverLastProjectPrompt;
            _projectContext = projectContext;
                _loadingPrompt = loadingPrompt;
            _versioningInformationService = versioningInformationService;
            _userAcknowledgeProjectUpgradePrompt = userAcknowledgeProjectUpgradePrompt;
            _projectFactory = projectFactory;
        }

        public async Task ExecuteStartupRoutineAsync(string[] processArguments)
        {
            try
            {
                _logger.LogInformation("Starting IDS");
                _logger.LogInformation("Version: " + _versioningInformationService.Version);
                _logger.LogInformation("Tag: " + _versioningInformationService.GitTag);
                // A first run has no stored config, so a default is created and persisted first.
                // The config is then read back from the repository, so the first-run and normal
                // cases continue the same way.
                if (_userConfigRepository.RetrieveUserConfig() == null)
                {
                    var defaultConfig = _userConfigFactory.CreateDefaultUserConfig();
                    _userConfigRepository.UpdateAndPersistUserConfig(defaultConfig);
                }

                var userConfig = _userConfigRepository.RetrieveUserConfig();


                // Recovery is offered only when the last working directory exists and holds at
                // least one file directly inside it. GetFiles with just a path does not look into
                // subdirectories, so a folder that holds only subfolders counts as empty.
                if (_fileSystem.Directory.Exists(userConfig.LastWorkingDirectoryPath) && _fileSystem.Directory.GetFiles(userConfig.LastWorkingDirectoryPath).Any())
                {
                    // This name is shown in the prompt and the loading dialog and is taken from
                    // the last opened project path; for example, a path ending in run1.proj gives
                    // run1.
                    string recoveredProjectName = System.IO.Path.GetFileNameWithoutExtension(userConfig.LastOpenedProjectPath);

                    if (await _recoverLastProjectPrompt.PromptUserToRecoverLastProjectAsync(recoveredProjectName))
                    {
                        await _loadingPrompt.ShowLoadingPromptDialog("Opening '" + recoveredProjectName + "'...");
                        var recoveredProject = _projectFactory.RecoverUnsavedProject(userConfig.LastWorkingDirectoryPath,  userConfig.LastOpenedProjectPath);

                        // Check for updates
                        _logger.LogInformation("Recovered project version: " + recoveredProject.ProjectVersion);
                        var updateMessages = recoveredProject.GetPendingUpdateMessages();
                        if(updateMessages.Any())
                        {
                            _logger.LogInformation("Recovered project has pending schema updates. Prompting user to acknowledge updates before upgrading...");
                            // A true result ends startup here without setting a current project;
                            // the finally block still closes the loading dialog.
                            if (await _userAcknowledgeProjectUpgradePrompt.PromptUserToAcknowledgeUpgradeAsync(updateMessages) == true)
                            {
                                _logger.LogInformation("User cancelled the project upgrade. Project will not be opened.");
                                return;
                            }

                            _logger.LogInformation("Project update message acknowledged");
                            recoveredProject.ApplyPendingUpdates();
                            _logger.LogInformation("Upgraded project to version: " + recoveredProject.ProjectVersion);

                        }

                        // Returning right after the recovered project is set skips the path reset
                        // below, so the stored working directory and project paths are kept.
                        _projectContext.SetCurrentProject(recoveredProject);
                        return;

                    }
                    else
                    {
                        // Declining recovery deletes the working directory and everything under it
                        // recursively. Control then falls through to the reset and argument
                        // handling below.
                        _fileSystem.Directory.Delete(userConfig.LastWorkingDirectoryPath, true);
                    }
                }

                // This is reached when there was nothing to recover or recovery was declined. The
                // stored paths are cleared, the delete-item prompt flag is turned back on, and the
                // config is persisted before any argument is opened.
                userConfig.UpdateProjectPaths(null, null);
                userConfig.UpdateShowDeleteProjectItemPromptInFuture(true);
                _userConfigRepository.UpdateAndPersistUserConfig(userConfig);



                // Only the first process argument is used as a project path. With no arguments,
                // startup ends with no project opened.
                if (processArguments.Any())
                {
                    await _loadingPrompt.ShowLoadingPromptDialog("Opening project...");

                    var project = _projectFactory.OpenExistingProject(processArguments.First());

                    // Check for updates
             


                    var updateMessages = project.GetPendingUpdateMessages();
                    if (updateMessages.Any())
                    {
                        _logger.LogInformation("Recovered project has pending schema updates. Prompting user to acknowledge updates before upgrading...");
                        // Upgrade handling matches the recovery branch: a true result returns
                        // without making the opened project current.
                        if (await _userAcknowledgeProjectUpgradePrompt.PromptUserToAcknowledgeUpgradeAsync(updateMessages) == true)
                        {
                            _logger.LogInformation("User cancelled the project upgrade. Project will not be opened.");
                            return;
                        }

                        _logger.LogInformation("Project update message acknowledged");
                        project.ApplyPendingUpdates();
                        _logger.LogInformation("Upgraded project to version: " + project.ProjectVersion);

                    }


                    _projectContext.SetCurrentProject(project);
                }
                

            }
            catch(Exception e)
            {
                _logger.LogError(e, "An error occurred during startup routine.");
                // Startup failures are not rethrown; the error is logged and the process exits
                // with code 1.
                Environment.Exit(1);
            }
            finally
            {
              // This runs after normal completion and after each early return, so the dialog is
              // closed even on paths where it was never shown.
              _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}
