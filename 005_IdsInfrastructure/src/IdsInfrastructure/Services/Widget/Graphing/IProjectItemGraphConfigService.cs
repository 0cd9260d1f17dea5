/*
 * Adds graph configs, fetches one by project item and saves changes. The service is IDisposable,
 * so callers must dispose it after use.
 */
using WellaRia.Entities;
using IdsInfrastructure.DataStructures.Widgets;

namespace IdsInfrastructure.Services.Widget.Graphing;

public interface IProjectItemGraphConfigService : IDisposable
{
	void AddNewGraphConfig(ProjectItemGraphConfig graphConfig);
	ProjectItemGraphConfig GetFromProjectItem(IProjectItem projectItem);
	void SaveGraphConfig(ProjectItemGraphConfig graphConfig);
}
