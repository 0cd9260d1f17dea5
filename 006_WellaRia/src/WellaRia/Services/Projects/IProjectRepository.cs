/*
 * Adds the project entity and reads it back; GetProject takes no identifier.
 */
using WellaRia.Entities.Projects;

namespace WellaRia.Services.Projects;

public interface IProjectRepository
{
	void Add(Project project);

	Project GetProject();
}
