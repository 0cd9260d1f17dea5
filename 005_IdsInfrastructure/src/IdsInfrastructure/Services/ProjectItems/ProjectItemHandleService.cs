using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using WellaRia.Entities;
using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.Measurements;

namespace IdsInfrastructure.Services.ProjectItems;


/// <summary>
/// Converts project items to (type, id) handles and back. Each resolution reads through a unit of
/// work, either its own or one the caller passes.
/// </summary>
public class ProjectItemHandleService : IProjectItemHandleService
{
    IProjectContext _projectContext;
    public ProjectItemHandleService(IProjectContext projectContext)
    {
        _projectContext = projectContext;
    }

    //a bit awkward due to the type inference business
    //returns false if project item handle was cached and couldn't be resolved (eg. for a trashed item, which no longer exists according to EF)
    bool _tryResolveProjectItemHandle(ProjectItemHandle projectItemHandle, IUnitOfWork uow, out IProjectItem projectItem)
    {
        //in the case of a future handle, the id is wrapped in a FutureHandleId
        var id = projectItemHandle.ProjectItemId is ProjectItemHandleService.FutureHandleId fid ? fid.ProjectItemId : projectItemHandle.ProjectItemId;

        var projectItemType = projectItemHandle.ProjectItemType;

        // A null Find result means the handle is unresolvable. An unknown item type throws instead
        // of returning false.
        projectItem = projectItemType switch
        {
            not null when projectItemType == typeof(Recording) => uow.RecordingRepository.Find(id!),
            not null when projectItemType == typeof(Measurement) => uow.MeasurementRepository.Find(id!),
            not null when projectItemType == typeof(CalibratedMeasurement) => uow.CalibratedMeasurementRepository.Find(id!),
            not null when projectItemType == typeof(MeasurementSubset) => uow.MeasurementSubsetRepository.Find(id!),
            _ => throw new InvalidOperationException("Unknown project item type")
        };

        return projectItem != null;
    }
    public IProjectItem ResolveHandle(ProjectItemHandle projectItemHandle)
    {
        using var uow = _projectContext.CreateUnitOfWork();
        if (!_tryResolveProjectItemHandle(projectItemHandle, uow, out var projectItem))
        {
            throw new ArgumentException("could not resolve project item handle");
        }

        return projectItem!;
    }

    public bool TryResolveHandle(ProjectItemHandle projectItemHandle, out IProjectItem? projectItem)
    {
        //hold onto a reference to the CurrentProject, so that we can tell afterwards whether it changed while we were resolving the handle.
        var currentProject = _projectContext.CurrentProject;

        //if there is no project open, there is nothing to resolve against
        if (currentProject == null)
        {
            projectItem = null;
            return false;
        }

        try
        {
            using var uow = currentProject.CreateUnitOfWork();
            return _tryResolveProjectItemHandle(projectItemHandle, uow, out projectItem);
        }
        //if the current project changed while we attempted to resolve the handle, treat the handle as unresolvable.
        catch (Exception) when (!ReferenceEquals(_projectContext.CurrentProject, currentProject))
        {
            projectItem = null;
            return false;
        }
    }

    public IProjectItem ResolveHandle(ProjectItemHandle projectItemHandle, IUnitOfWork uow)
    {
        if (!_tryResolveProjectItemHandle(projectItemHandle, uow, out var projectItem))
        {
            throw new ArgumentException("could not resolve project item handle");
        }

        return projectItem!;
    }

    public ProjectItemHandle CreateHandle<T>(T projectItem) where T : IProjectItem
    {
        return projectItem switch
        {
            Recording r => new ProjectItemHandle(typeof(Recording), r.Id),
            CalibratedMeasurement cm => new ProjectItemHandle(typeof(CalibratedMeasurement), cm.Id),
            Measurement m => new ProjectItemHandle(typeof(Measurement), m.Id),
            MeasurementSubset mg => new ProjectItemHandle(typeof(MeasurementSubset), mg.Id),
            _ => throw new NotImplementedException($"Cannot create handle for project item of type {projectItem.GetType()}")
        };
    }

    /// <summary>
    /// A class, so every copy of a handle shares this one object, and setting ProjectItemId updates
    /// them all.
    /// </summary>
    private class FutureHandleId
    {
        public required object ProjectItemId { get; set; }
    }

    /// <summary>
    /// This factory method creates a handle for a project item that has not yet been assigned an id in the database. This is for scenarios where a command wants to create a new project item to pass out as a handle, but the id will not be known until the item is actually persisted. Created handles will return null when TryResolveHandle is called, and will throw an exception when ResolveHandle is called, so they should only be used for newly created items that are not yet persisted in the database. The caller can still deal with them as a normal project item handle otherwise, and once the item is actually persisted, the caller can resolve the future handle.
    /// </summary>
    public ProjectItemHandle CreateFutureHandle<T>() where T : IProjectItem
    {
        if (typeof(T) == typeof(Recording))
        {
            // Recording and Measurement placeholders are long, while the other two are ulong. The
            // boxed id type has to match what each repository's Find expects.
            return new ProjectItemHandle(typeof(Recording), new FutureHandleId() { ProjectItemId = 0L });
        }
        if (typeof(T) == typeof(CalibratedMeasurement))
        {
            return new ProjectItemHandle(typeof(CalibratedMeasurement), new FutureHandleId() { ProjectItemId = 0UL });
        }
        if (typeof(T) == typeof(Measurement))
        {
            return new ProjectItemHandle(typeof(Measurement), new FutureHandleId() { ProjectItemId = 0L });
        }
        if (typeof(T) == typeof(MeasurementSubset))
        {
            return new ProjectItemHandle(typeof(MeasurementSubset), new FutureHandleId() { ProjectItemId = 0UL });
        }
        throw new NotImplementedException($"Cannot create future handle for project item of type {typeof(T)}");
    }

    /// <summary>
    /// This function is used to resolve future handleids. To use this function, it must be provided with the actual project item, which is retrieved from the repositories using the normal handle resolution functions.
    /// </summary>
    public void ResolveFutureHandleIds<T>(ProjectItemHandle projectItemHandle, T projectItem) where T : IProjectItem
    {
        switch (projectItem)
        {
            case Recording r:
                ((FutureHandleId)projectItemHandle.ProjectItemId!).ProjectItemId = r.Id;
                break;
            case CalibratedMeasurement cm:
                ((FutureHandleId)projectItemHandle.ProjectItemId!).ProjectItemId = cm.Id;
                break;
            case Measurement m:
                ((FutureHandleId)projectItemHandle.ProjectItemId!).ProjectItemId = m.Id;
                break;
            case MeasurementSubset mg:
                ((FutureHandleId)projectItemHandle.ProjectItemId!).ProjectItemId = mg.Id;
                break;
            default:
                throw new NotImplementedException($"Cannot resolve future handle for project item of type {projectItem.GetType()}");
        }
    }
}
