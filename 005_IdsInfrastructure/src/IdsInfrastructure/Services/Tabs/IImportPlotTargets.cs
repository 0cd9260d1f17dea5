/*
 * Stores a tab handle for each import session, to be fetched later with a try-get.
 */
namespace IdsInfrastructure.Services.Tabs;

public interface IImportPlotTargets
{
	void SetTargetTab(int importSession, TabHandle tab);
	bool TryTakeTargetTab(int importSession, out TabHandle tab);
}
