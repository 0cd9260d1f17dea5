/*
 * Read-only project view: version, name, unsaved-change flag, pending update messages, units of
 * work for data access and a shared database file handle.
 */
using WellaRia.Services.Repositories;
using ValmemexCommon.Files;

namespace WellaRia.Services.Projects;

public interface IProjectReader
{
	string ProjectVersion { get; }
	bool HasUnsavedChanges { get; }
	string ProjectName { get; }
	IUnitOfWork CreateUnitOfWork();
	Task<IUnitOfWork> CreateUnitOfWorkAsync();
	IEnumerable<string> GetPendingUpdateMessages();
	ValmemexFileHandle GetSharedDbFileHandle();
}
