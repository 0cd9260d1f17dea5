/*
 * A writable, disposable project: it adds saving, renaming, applying pending updates, working and
 * project directory paths, and an exclusive project file handle to the read-only project view.
 */
using WellaRia.Services.BackgroundTasks;
using ValmemexCommon.Files;

namespace WellaRia.Services.Projects;

public interface IProject : IProjectReader, IDisposable
{
	string WorkingDirectoryPath { get; }
	string ProjectDirectoryPath { get; }
	void SaveChanges(IBackgroundTaskStatusSetter? savingTask = null);
	void ApplyPendingUpdates();
	void RenameProject(string newName);
	ValmemexFileHandle GetExclusiveProjectFileHandle();
	ValmemexFileHandle GetSharedDbFileHandle();
}
