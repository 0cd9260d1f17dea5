using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Projects;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using IdsInfrastructure.DataStructures;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Directories;
using IdsInfrastructure.Services.IdsConfiguration;
using IdsInfrastructure.Services.Repositories;
using WellaRia.Services.BackgroundTasks;
using WellaRia.Services.ProjectItem;
using Microsoft.EntityFrameworkCore;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Project;

/// <summary>
/// This is a project that saves its working files to the disk.
/// </summary>
public class Project : IProject
{
    IWorkingDirectory _workingDirectory;
    IProjectDirectory _projectDirectory;
    IUnitOfWorkFactory _unitOfWorkFactory;
    IValmemexFileHandleService _valmemexFileHandleService;
    IDomainEventPublisher _domainEventPublisher;
    public string ProjectVersion
    {
        // applied migrations is just the migration names that are in the sqlite database. It's not an id or enum or anything like that.
        get
        {
            using (var sharedFileHandle = _workingDirectory.GetSharedDbFileHandle())
            {
                using (var localdb = new LocalIdsDbContext(sharedFileHandle.FilePath))
                {
                    // Migration ids begin with a fixed-width timestamp, as the ids in
                    // GetPendingUpdateMessages show, so sorting them as strings puts the newest
                    // last. Last throws if the database has no applied migrations.
                    var latestVersion = localdb.Database.GetAppliedMigrations().Order().Last();
                    return latestVersion;
                }
            }
           
        }
    }

    public bool HasUnsavedChanges
    {
        get
        {
            using var uow = _unitOfWorkFactory.CreateUnitOfWork(_workingDirectory.GetSharedDbFileHandle());
            var project = uow.ProjectRepository.GetProject();
            var lastModifiedTime = project.LastModifiedTimeLocal();
            var lastSaveTime = project.LastSavedTimeLocal();
            // Equal times count as saved. Any change that calls UpdateLastModifiedTime after a
            // save makes this true until the next SaveChanges.
            var hasUnsavedChanges = lastModifiedTime > lastSaveTime;
     
            return hasUnsavedChanges;
        }
    }

    public string ProjectName
    {
        get
        {
            using var uow = _unitOfWorkFactory.CreateUnitOfWork(_workingDirectory.GetSharedDbFileHandle());
            var project = uow.ProjectRepository.GetProject();
            return project.ProjectName;

        }
    }

  
    #region Construction & Teardown

    private static void _assertValidProjectName(string projectName)
    {
        if (!RenamingValidityService.ItemNameIsValid(projectName))
        {
            throw new ArgumentException("Project name is not a valid file name.", nameof(projectName));
        }
    }

    private void _setBackgroundSaveStatus(IBackgroundTaskStatusSetter? backgroundTask, string statusMessage)
    {
        if(backgroundTask != null)
        {
            backgroundTask.StatusMessage = statusMessage;
        }
    }

    public Project(IWorkingDirectory workingDirectory, IProjectDirectory projectDirectory, IUnitOfWorkFactory unitOfWorkFactory, IValmemexFileHandleService valmemexFileHandleService, IDomainEventPublisher domainEventPublisher)
    {
        _workingDirectory = workingDirectory;
        _projectDirectory = projectDirectory;
        _unitOfWorkFactory = unitOfWorkFactory;
        _valmemexFileHandleService = valmemexFileHandleService;
        _domainEventPublisher = domainEventPublisher;
    }

    #endregion


    #region Public Methods
    public string WorkingDirectoryPath => _workingDirectory.DirectoryPath;

    public string ProjectDirectoryPath => _projectDirectory.DirectoryPath;

    public ValmemexFileHandle GetExclusiveProjectFileHandle()
    {
        return _projectDirectory.GetExclusiveProjectFileHandle();
    }
  

    public void RenameProject(string newName)
    {
        //check if the new name is valid
        _assertValidProjectName(newName);

        // When the name is unchanged, the return below happens before the rename and before
        // Commit, so the last-modified time is not bumped and HasUnsavedChanges does not become
        // true.
        using var uow = _unitOfWorkFactory.CreateUnitOfWork(_workingDirectory.GetSharedDbFileHandle());
        
        var project = uow.ProjectRepository.GetProject();

        //if the new name is the same as the current name, do nothing and return
        if (project.ProjectName == newName)
        {
            return;
        }

        //rename
        project.Rename(newName);
        // Bumping the modified time marks the project as unsaved until SaveChanges sets a later
        // save time.
        project.UpdateLastModifiedTime(DateTime.Now);

        uow.Commit();
    }

    /// <summary>
    /// Performs the necessary database migrations.
    /// </summary>
    public void ApplyPendingUpdates()
    {
        //use a temp, exclusive file handle to the shared db, since in general this will not be uptodate, and there may be more than one consumer trying to access the project file at once (in particular, the project explorer will try to access it).
        using (var exclusiveSharedFileHandle = _workingDirectory.GetExclusiveDbFileHandle())
        {
            using (var context = new LocalIdsDbContext(exclusiveSharedFileHandle.FilePath))
            {
                // Applies every pending migration in one call. GetPendingUpdateMessages lists the
                // same set beforehand.
                context.Database.Migrate();
            }
        }

        //Mark project as modified by the migration updates.
        using (var uow = _unitOfWorkFactory.CreateUnitOfWork(_workingDirectory.GetSharedDbFileHandle()))
        {
            uow.ProjectRepository.GetProject().UpdateLastModifiedTime(DateTime.Now);
            uow.Commit();
        }

      


    }

    public IUnitOfWork CreateUnitOfWork()
    {
        var sharedFileHandle = _workingDirectory.GetSharedDbFileHandle();
      
        return _unitOfWorkFactory.CreateUnitOfWork(sharedFileHandle);
    }

    public async Task<IUnitOfWork> CreateUnitOfWorkAsync()
    {
        // Only obtaining the handle runs on the thread pool. The unit of work is created after the
        // await.
        var sharedFileHandle = await Task.Run(_workingDirectory.GetSharedDbFileHandle);
        return _unitOfWorkFactory.CreateUnitOfWork(sharedFileHandle);
    }

    public IEnumerable<string> GetPendingUpdateMessages()
    {
        // A shared handle is enough here because the pending list is only read, never applied.
        using (var exclusiveSharedFileHandle = _workingDirectory.GetSharedDbFileHandle())
        {
            using (var context = new LocalIdsDbContext(exclusiveSharedFileHandle.FilePath))
            {
                var pendingMigrationsIds = context.Database.GetPendingMigrations();

                var migrationMessages = new List<string>();

                foreach (var migrationId in pendingMigrationsIds)
                {
                    string message;
                    // Every migration id must have an entry here. An unlisted pending id throws,
                    // so adding a migration without a message makes this listing fail. Messages
                    // come out in the order GetPendingMigrations returns.
                    message = migrationId switch
                    {
                        "20260312025532_v2.2.0" => "v2.2.0 — Existing Measurement filters will be moved to the corresponding child recordings",
                        "20260423095211_v2.3.0" => "v2.3.0 — Adding Recording Timestamp to recordings and Electrolyte Name to measurements",
                        "20260630002719_v2.6.0" => "v2.6.0 — Uncalibrated sample measurement groups will be ungrouped",
                        "20260930201414_v2.6.0_RecordingDisplayOrder" => "v2.6.0 — Recordings can be reordered within the Sample and Calibration Recordings sections",
                        _ => throw new NotImplementedException("A pending migration with no defined info message was detected. ")
                    };

                    migrationMessages.Add(message);
                }

                return migrationMessages;
            }
        }
    }

   
    public void SaveChanges(IBackgroundTaskStatusSetter? savingTask = null)
    {
        //update last saved time
        _setBackgroundSaveStatus(savingTask, "Saving Project: Setting Save Time");
        string projectName;
        
        using (var uow = _unitOfWorkFactory.CreateUnitOfWork(_workingDirectory.GetSharedDbFileHandle()))
        {
            var project = uow.ProjectRepository.GetProject();

            //save the project name for use when naming the project file. don't want to defer until we're using projectname because we're going to be moving the db (severing the unit of work's ef handle) around soon in any case. 
            projectName = project.ProjectName;

            // The save time is committed before the db is copied into the project file, so the
            // saved file already carries it. With the save time later than the last-modified time,
            // HasUnsavedChanges reads false on reopen.
            project.UpdateLastSavedTime(DateTime.Now);
            uow.Commit();
        }

        _setBackgroundSaveStatus(savingTask, "Saving Project: Shrinking Database...");
        
        using (var tempDbFile = _workingDirectory.CreateTempDbFile())
        {
            //NOTE we do NOT want to release this file handle before the temp db has been copied into the project file, so that nothing else touches the temp file in the meantime.
            _setBackgroundSaveStatus(savingTask, "Saving Project: Compressing Project File...");
            //compressing the temp db into a temp project file. this acquires a lock on the source file. 
            using (var projectFileBeingBuilt = _workingDirectory.CreateTempProjectFile(tempDbFile))
            {
                //now we can update the project directory with the new project file.
                _projectDirectory.UpdateProjectFile(projectFileBeingBuilt, projectName);
            }
        }

        // Only reached when every step above finished without throwing. A failed save publishes no
        // event, but the save time committed above stays.
        _domainEventPublisher.PublishEvent(new ProjectSavedEvent(DateTime.Now));
           
        
    }

    #endregion
    #region Domain interface implementation

  

  
  
    /// <summary>
    /// Returns a shared handle to the working .ids sqlite database.
    /// </summary>
    /// <returns></returns>
    public ValmemexFileHandle GetSharedDbFileHandle()
    {
        return _workingDirectory.GetSharedDbFileHandle();
    }

    #endregion
    #region IDisposable Implementation

    public void Dispose()
    {
        _workingDirectory.Dispose();
    }

    #endregion

    
}

/// <summary>
/// Holds at most one open project. ProjectName mirrors it and reads "No Project Open" whenever none
/// is set.
/// </summary>
public class ProjectContext : IProjectContext
{
    IUserConfigRepository _userConfigRepository;
    IDomainEventPublisher _domainEventPublisher;
    
    object _lock;

    public ProjectContext(IUserConfigRepository userConfigRepository, IDomainEventPublisher domainEventPublisher)
    {
        _userConfigRepository = userConfigRepository;
        this._domainEventPublisher = domainEventPublisher;

        this._lock = new object();
        this.ProjectName = "No Project Open";
        
    }

    void _updateUserConfigPaths()
    {
        _assertProjectContextIsSet();
        // The exclusive project file handle is held only while the paths are written to the user
        // config.
        using (var projectFileHandle = _currentProject!.GetExclusiveProjectFileHandle())
        {
            var userConfig = _userConfigRepository.RetrieveUserConfig();
            userConfig.UpdateProjectPaths(projectFileHandle.FilePath, _currentProject.WorkingDirectoryPath);
            _userConfigRepository.UpdateAndPersistUserConfig(userConfig);
        }
    }

    void _clearPaths()
    {
        var userConfig = _userConfigRepository.RetrieveUserConfig();
        userConfig.UpdateProjectPaths(null, null);
        _userConfigRepository.UpdateAndPersistUserConfig(userConfig);
    }

    void _assertProjectContextIsNotSet()
    {
        if (_currentProject != null)
        {
            throw new InvalidOperationException("A project is already set.");
        }
    }

    void _assertProjectContextIsSet()
    {
        if (_currentProject == null)
        {
            throw new InvalidOperationException("No project is currently set.");
        }
    }


    #region IProjectContext Members

    private IProject? _currentProject;
    public IProjectReader? CurrentProject => _currentProject;

    public string ProjectName { get; private set; }

    public bool ProjectContextIsSet => _currentProject != null;
    public bool HasUnsavedChanges => _currentProject?.HasUnsavedChanges ?? false;

    public void SetCurrentProject(IProject project)
    {
        _assertProjectContextIsNotSet();
        // Must be assigned before _updateUserConfigPaths, which asserts a project is set. If that
        // call throws, the project stays set but no opened event is published.
        _currentProject = project;
   
        _updateUserConfigPaths();
        ProjectName = project.ProjectName;
        _domainEventPublisher.PublishEvent(new ProjectOpenedEvent());
    }

    public void CloseCurrentProject()
    {
        _assertProjectContextIsSet();

        // The project is disposed before the paths are cleared, and the closed event is published
        // last.
        _currentProject!.Dispose();
        _currentProject = null;
        _clearPaths();
        ProjectName = "No Project Open";

        _domainEventPublisher.PublishEvent(new ProjectClosedEvent());
    }

    public void SaveCurrentProject(IBackgroundTaskStatusSetter? statusSetter)
    {
        _assertProjectContextIsSet();
        _currentProject!.SaveChanges(statusSetter);
        // Paths are recorded again after saving, so the user config reflects the project file as
        // UpdateProjectFile left it.
        _updateUserConfigPaths();
       
    }

    public void RenameCurrentProject(string newName)
    {
        _assertProjectContextIsSet();
        // Compares the cached name. An unchanged name skips the rename and publishes no event.
        if (ProjectName == newName)
        {
            return;
        }
        _currentProject!.RenameProject(newName);
        ProjectName = newName;
       
        _domainEventPublisher.PublishEvent(new ProjectModifiedEvent(DateTime.Now));
    }

    public IUnitOfWork CreateUnitOfWork()
    {
        _assertProjectContextIsSet();
        return _currentProject!.CreateUnitOfWork();
    }

    public async Task<IUnitOfWork> CreateUnitOfWorkAsync()
    {
        _assertProjectContextIsSet();
        return await _currentProject!.CreateUnitOfWorkAsync();
    }


   

    #endregion



}

public class ProjectFactory : IProjectFactory
{
    private IWorkingDirectoryFactory _workingDirectoryFactory;
    private IProjectDirectoryFactory _projectDirectoryFactory;
    private IUnitOfWorkFactory _unitOfWorkFactory;
    private IValmemexFileHandleService _fileHandleService;
    private IDomainEventPublisher _domainEventPublisher;

    public ProjectFactory(IWorkingDirectoryFactory workingDirectoryFactory, IProjectDirectoryFactory projectDirectoryFactory, IUnitOfWorkFactory unitOfWorkFactory, IValmemexFileHandleService fileHandleService, IDomainEventPublisher domainEventPublisher)
    {
        _workingDirectoryFactory = workingDirectoryFactory;
        _projectDirectoryFactory = projectDirectoryFactory;
        _unitOfWorkFactory = unitOfWorkFactory;
        _fileHandleService = fileHandleService;
        _domainEventPublisher = domainEventPublisher;
    }

    //somebody else is going to handle project context stuff
    public IProject CreateNewProject(string projectRootPath, string projectName)
    {

        var workingDir = _workingDirectoryFactory.CreateNew(projectName, "User");

        // Both temp files are disposed after the project directory is built from them, including
        // when the return inside exits the blocks.
        using(var tempDbFile = workingDir.CreateTempDbFile())
        {
        using (var tempProjectFile = workingDir.CreateTempProjectFile(tempDbFile))
        {
            var projectDir = _projectDirectoryFactory.CreateNewFromTempProjectFile(projectRootPath, projectName, tempProjectFile);
            return new Project(workingDir, projectDir, _unitOfWorkFactory, _fileHandleService, _domainEventPublisher);
        }
        }
    }

    public IProject OpenExistingProject(string existingProjectFilePath)
    {

        //first, "check out" the shared db by obtaining exclusive ownership of the project file.
        using (var projectFileForOpening = _fileHandleService.ObtainExclusiveOwnership(existingProjectFilePath))
        {
            //open the work dir by ensuring that there's an up-to-date working db file. since it's extracted from the project file which we're holding open, the file won't get deleted or updated by another process.
            var workingDir = _workingDirectoryFactory.CreateFromProjectFile(projectFileForOpening);

            //the project file is also required to create the working directory, so that we can tell which project created a given working directory.
            var projectDir = _projectDirectoryFactory.CreateFromProjectFile(projectFileForOpening);

            return new Project(workingDir, projectDir, _unitOfWorkFactory, _fileHandleService, _domainEventPublisher);
        }
    }

    public IProject RecoverUnsavedProject(string lastWorkingDirPath, string lastProjectFilePath)
    {
      
        //first, "check out" the project db file by obtaining exclusive ownership of the project file.
        using (var projectFileForRecovery = _fileHandleService.ObtainExclusiveOwnership(lastProjectFilePath))
        {
          //we don't need to create a working directory here because we already have one and we're recovering unsaved changes to it.
            var projectDir = _projectDirectoryFactory.CreateFromProjectFile(projectFileForRecovery);
            // Reuses the existing working directory as it is; nothing is extracted from the
            // project file here.
            var workingDir = _workingDirectoryFactory.CreateFromExistingWorkingDirectoryPath(lastWorkingDirPath);
            return new Project(workingDir, projectDir, _unitOfWorkFactory, _fileHandleService, _domainEventPublisher);
        }
        
        
    }
   
}
