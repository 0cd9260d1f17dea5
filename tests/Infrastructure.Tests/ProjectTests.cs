/*
 * Tests the project lifecycle through the real infrastructure that TestProject assembles, each
 * test on its own temporary project. The first two tests cover a renamed project that is saved,
 * closed and reopened from its project file, and a project that is never closed, whose unsaved
 * work is recovered from the paths kept in the user config. The third test checks that the user
 * config written under XDG_DATA_HOME is read back by a later repository even when that folder did
 * not exist at the time of writing.
 */
using IdsInfrastructure.Services.IdsConfiguration;
using WellaRia.Services.Projects;

namespace Infrastructure.Tests;

public class ProjectTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a fresh temporary folder and
    /// project, and Dispose closes the project and deletes the folder.
    /// </summary>
    private readonly TestProject _project = new();

    public void Dispose() => _project.Dispose();

    [Fact]
    public void SavedProjectOpensAgainFromItsProjectFile()
    {
        _project.CreateWithRecording("First");
        // Taken before closing, because the first assert below checks that this directory is gone
        // once the project is saved and closed.
        var workingDirectory = ((IProject)_project.Context.CurrentProject!).WorkingDirectoryPath;

        _project.Context.RenameCurrentProject("Second");
        // With null, the project file lands in the project folder under the current name, as the
        // asserts below expect.
        _project.Context.SaveCurrentProject(null);
        _project.Context.CloseCurrentProject();

        Assert.False(Directory.Exists(workingDirectory));
        // Exactly one file may remain in the folder, so closing must leave no working files
        // behind.
        var projectFile = Assert.Single(Directory.GetFiles(_project.Folder));
        Assert.Equal("Second.Idsproj", Path.GetFileName(projectFile));

        // A new factory has its own file handle service, so the reopening behaves like a fresh
        // program run.
        _project.Context.SetCurrentProject(TestProject.NewFactory(_project.Events).OpenExistingProject(projectFile));
        Assert.Equal("Second", _project.Context.ProjectName);
        Assert.False(_project.Context.HasUnsavedChanges);
        using var uow = _project.Context.CreateUnitOfWork();
        var recording = Assert.Single(uow.RecordingRepository.GetAllRecordings());
        Assert.Equal("R1", recording.SampleName);
        // Four is CreateWithRecording's default blockade count, so every blockade survives the
        // save and reopen.
        Assert.Equal(4, uow.BlockadeRepository.GetBlockadeCountFromRecording(recording));
    }

    [Fact]
    public void UnsavedWorkIsRecoveredFromTheWorkingFolderAfterACrash()
    {
        // The project is left open, neither saved nor closed, as if the program had crashed.
        _project.CreateWithRecording();

        // A new program run finds the paths of the project left open in the user config.
        var userConfig = new UserConfigRepository().RetrieveUserConfig()!;
        Assert.Equal(((IProject)_project.Context.CurrentProject!).WorkingDirectoryPath, userConfig.LastWorkingDirectoryPath);

        var recovered = TestProject.NewFactory(_project.Events)
            .RecoverUnsavedProject(userConfig.LastWorkingDirectoryPath!, userConfig.LastOpenedProjectPath!);
        using var uow = recovered.CreateUnitOfWork();
        Assert.Equal("R1", Assert.Single(uow.RecordingRepository.GetAllRecordings()).SampleName);
    }

    [Fact]
    public void ALaterRunFindsTheUserConfig_EvenWhenTheDataFolderDidNotExistYet()
    {
        // TestProject's static constructor has already pointed this variable at a temporary
        // folder, because the _project field is built before the test body runs.
        string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME")!;
        string missing = Path.Combine(dataHome, "not-yet");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", missing);
        try
        {
            var config = new UserConfigFactory().CreateDefaultUserConfig();
            config.UpdateProjectPaths("p.Idsproj", "work");
            new UserConfigRepository().UpdateAndPersistUserConfig(config);
            // The folder only appears after the write, so the next read must find the config that
            // was written while it was missing.
            Directory.CreateDirectory(missing); // e.g. made by another program before the next run

            Assert.Equal("work", new UserConfigRepository().RetrieveUserConfig()?.LastWorkingDirectoryPath);
        }
        finally
        {
            // Restored so that later tests, which the assembly attribute runs one at a time, see
            // the shared temporary folder again.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }
    }
}
