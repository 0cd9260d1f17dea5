/*
 * Holds the four project steps that Program calls in order after migrating the database. The class
 * keeps no state, and its constructor takes no dependencies.
 */
using WellaRia.Services.Repositories;
using IdsInfrastructure.EF;
using GUI.ViewModels.DialogWindows;
using WellaRia.ValueObjects;
using WellaRia.Entities.Measurements;
using WellaRia.Services;
using IdsInfrastructure.Services.Project;
using WellaRia.Services.ProjectItem;

namespace TrpsCli;
internal class TestApp
{
    public TestApp()
    {
        
    }

    public void CreateProject()
    {
    }

    public void AddRecordingToProject()
    {
    }

    public void AddMeasurementToProject()
    {

    }

    public void LoadProject()
    {
    }

}
