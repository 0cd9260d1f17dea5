using WellaRia.Entities;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// Converts a project item handle into its project item or vice versa
/// </summary>
public interface IProjectItemHandleService
{
	/// <summary>
	/// Converts a project item handle into its project item
	/// </summary>
	/// <param name="projectItemHandle"></param>
	/// <returns></returns>
	IProjectItem ResolveHandle(ProjectItemHandle projectItemHandle);
	/// <summary>
	/// As ResolveHandle but uses the specified unit of work to obtain a repository
	/// </summary>
	/// <param name="projectItemHandle"></param>
	/// <param name="uow"></param>
	/// <returns></returns>
	IProjectItem ResolveHandle(ProjectItemHandle projectItemHandle, IUnitOfWork uow);

	/// <summary>
	/// Converts a project item handle into its project item. Returns a boolean indicating success
	/// </summary>
	/// <param name="projectItemHandle"></param>
	/// <param name="projectItem"></param>
	/// <returns></returns>
	bool TryResolveHandle(ProjectItemHandle projectItemHandle, out IProjectItem? projectItem);

	/// <summary>
	/// Creates a future handle for an item. A future handle resolves when the underlying database object
	/// is saved
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	ProjectItemHandle CreateFutureHandle<T>() where T : IProjectItem;
	/// <summary>
	/// Creates a handle for an item
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="projectItem"></param>
	/// <returns></returns>
	ProjectItemHandle CreateHandle<T>(T projectItem) where T : IProjectItem;
}
