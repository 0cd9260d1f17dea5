/*
 * Reads and stages project rows through the local database context.
 */
using WellaRia.Entities.Projects;
using WellaRia.Services.Projects;
using IdsInfrastructure.EF;

namespace IdsInfrastructure.Services.Repositories;

using Project = WellaRia.Entities.Projects.Project;

public class ProjectRepository : IProjectRepository
{
    private readonly LocalIdsDbContext _idsDbContext;

    public ProjectRepository(LocalIdsDbContext dbContext) => _idsDbContext = dbContext;

    /// <summary>
    /// Single expects exactly one project row and throws if there are none or several.
    /// </summary>
    public Project GetProject() => _idsDbContext.Project.Single();

    /// <summary>
    /// Only staged; the row is written when the context saves.
    /// </summary>
    public void Add(Project project) => _idsDbContext.Project.Add(project);
}
