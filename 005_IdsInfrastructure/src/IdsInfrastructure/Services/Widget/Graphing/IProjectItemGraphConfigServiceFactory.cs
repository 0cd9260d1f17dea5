namespace IdsInfrastructure.Services.Widget.Graphing;

public interface IProjectItemGraphConfigServiceFactory
{
	/// <summary>
	/// More aggressive lifetime management is needed for <see cref="ProjectItemGraphConfigService"/>. For that reason,
	/// it should be requested using this factory service.
	/// </summary>
	ProjectItemGraphConfigService CreateGraphConfigService();
}
