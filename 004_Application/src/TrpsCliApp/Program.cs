// See https://aka.ms/new-console-template for more information
using GUI.ViewModels;
using WellaRia;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Services.Repositories;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services;
using IdsInfrastructure.Services.Windows;
using IdsInfrastructure.Services.Project;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Diagnostics.Tracing;
using System.Security.Cryptography.X509Certificates;
using WellaRia.Services.ProjectItem;
using TrpsCli;

namespace Application;

internal class Program
{

/// <summary>
/// Registers the EF Core context and the test steps. TestApp is a singleton, so the container hands
/// out one shared instance.
/// </summary>
public static void ConfigureServices(IServiceCollection services)
{
    // Add DbContext
    services.AddDbContext<LocalIdsDbContext>();
    services.AddSingleton<TestApp>();
}

/// <summary>
/// Builds the host without running it, migrates the local database, and then calls the test steps
/// in order. Migration comes first so the steps meet the current schema.
/// </summary>
public static void Main()
    {
        HostApplicationBuilder builder = Host.CreateApplicationBuilder();
    ConfigureServices(builder.Services);
    var host = builder.Build();

        // Get instances of required services
        var dbContext = host.Services.GetRequiredService<LocalIdsDbContext>();
        var testApp = host.Services.GetRequiredService<TestApp>();
    dbContext.Database.Migrate();
    testApp.CreateProject();
    testApp.AddRecordingToProject();
    testApp.AddMeasurementToProject();
    testApp.LoadProject();
    }
}
