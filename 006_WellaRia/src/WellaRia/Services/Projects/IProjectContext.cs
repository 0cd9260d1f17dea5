/*
 * Holds the current project, which is set, closed, saved or renamed through it. It opens units of
 * work and reports unsaved changes, while CurrentProject exposes only the read-only view.
 */
using WellaRia.Services.BackgroundTasks;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.Projects;


public interface IProjectContext
{
	bool ProjectContextIsSet { get; }
	bool HasUnsavedChanges { get; }
	string ProjectName { get; }
	IProjectReader? CurrentProject { get; }
	IUnitOfWork CreateUnitOfWork();
	Task<IUnitOfWork> CreateUnitOfWorkAsync();
	void CloseCurrentProject();
	void SetCurrentProject(IProject project);
	void SaveCurrentProject(IBackgroundTaskStatusSetter statusSetter);
	void RenameCurrentProject(string newName);
}
