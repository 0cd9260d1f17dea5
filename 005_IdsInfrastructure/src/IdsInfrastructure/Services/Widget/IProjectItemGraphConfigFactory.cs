/*
 * Creates a graph config for a given project item.
 */
using WellaRia.Entities;
using IdsInfrastructure.DataStructures.Widgets;

namespace IdsInfrastructure.Services.Widget;

public interface IProjectItemGraphConfigFactory
{
	ProjectItemGraphConfig Create(IProjectItem projectItem);
}
