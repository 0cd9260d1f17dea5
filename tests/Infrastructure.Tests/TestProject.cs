using System.IO.Abstractions;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using IdsInfrastructure.Services;
using IdsInfrastructure.Services.Directories;
using IdsInfrastructure.Services.IdsConfiguration;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.ProjectItems.Filters;
using IdsInfrastructure.Services.Repositories;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using ValmemexCommon.Files;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Infrastructure.Tests;

/// <summary>
/// The infrastructure joined as the program's ServiceRegister joins it, on a project in a temporary folder.
/// The user config goes to a temporary XDG_DATA_HOME instead of the user's own.
/// </summary>
public sealed class TestProject : IDisposable
{
    public const uint SampleFrequency_Hz = 250_000;

    /// <summary>
    /// Runs once per process, before any TestProject, so the user's real config is never touched.
    /// </summary>
    static TestProject()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("ids-xdg-").FullName);
    }

    public string Folder { get; } = Directory.CreateTempSubdirectory("ids-project-").FullName;
    public DomainEventPublisher Events { get; } = new();
    public UserConfigRepository UserConfig { get; } = new();
    public ProjectFactory Factory { get; }
    public ProjectContext Context { get; }
    public GraphConfigFactory GraphConfigFactory { get; } = new(new ColourGenerator());
    public ProjectItemGraphConfigServiceFactory GraphConfigServices { get; }

    public TestProject()
    {
        // Each test starts from a default config, so project paths from an earlier test don't
        // carry over.
        UserConfig.UpdateAndPersistUserConfig(new UserConfigFactory().CreateDefaultUserConfig());
        Factory = NewFactory(Events);
        Context = new ProjectContext(UserConfig, Events);
        GraphConfigServices = new ProjectItemGraphConfigServiceFactory(Context);
    }

    /// <summary>A project factory of a fresh program run (its own file handles).</summary>
    public static ProjectFactory NewFactory(DomainEventPublisher events)
    {
        IFileSystem fileSystem = new FileSystem();
        var handles = new ValmemexFileHandleService();
        // The particle and blockade repositories share one filter service.
        var filterService = new FilterService(new FilterClauseService(new QueryExpressionService()));
        var unitOfWorkFactory = new LocalDbUnitOfWorkFactory(new ParticleRepositoryFactory(filterService),
            new BlockadeRepositoryFactory(filterService), new MeasurementRepositoryFactory(),
            new RecordingRepositoryFactory(), events);
        return new ProjectFactory(new WorkingDirectoryFactory(fileSystem, handles),
            new ProjectDirectoryFactory(fileSystem, handles), unitOfWorkFactory, handles, events);
    }

    /// <summary>Opens a new project and gives it a sample recording "R1" with four (or the given count of) blockades.</summary>
    public Recording CreateWithRecording(string projectName = "Test", int blockadeCount = 4)
    {
        Context.SetCurrentProject(Factory.CreateNewProject(Folder, projectName));
        var recording = AddRecording("R1", RecordingType.Sample, 1, blockadeCount);
        // Graph services find an item's colour and legend through its graph config, so each item
        // gets one.
        using var graphConfigs = GraphConfigServices.CreateGraphConfigService();
        graphConfigs.AddNewGraphConfig(GraphConfigFactory.Create(recording)!);
        return recording;
    }

    /// <summary>
    /// A recording whose blockades i = 1..4 (or the given count) have baseline 9+i nA, noise i/4 nA, magnitude i nA, start i s,
    /// duration i ms and full width at proportion p of the maximum (1 - p) i ms, as trace analysis measures them.
    /// </summary>
    private static readonly double[] _proportions = [0.05, 0.1, 0.15, 0.2, 0.25, 0.3, 0.35, 0.4, 0.45, 0.5, 0.6, 0.7, 0.8, 0.9];

    /// <summary>
    /// Blockade ids start at firstBlockadeId, so recordings in one project need ranges that don't
    /// overlap: R1 uses 1..4, C1 uses 101..104.
    /// </summary>
    public Recording AddRecording(string name, RecordingType type, ulong firstBlockadeId, int blockadeCount = 4)
    {
        using var uow = Context.CreateUnitOfWork();
        var project = uow.ProjectRepository.GetProject();
        var recording = new Recording(project.Id, type, "PBS", "Investigation", "Device", "Exoid", name, 100, 1e10, 1,
            "Pore", 500, 100, 45f, SampleFrequency_Hz, ElectrolyteType.PBS_137mM, new DateTime(2025, 1, 1));
        uow.RecordingRepository.Add(recording);
        // Committed first so the recording has its Id before the blockades refer to it.
        uow.Commit();

        uow.BlockadeRepository.DirectInsert(Enumerable.Range(1, blockadeCount).Select(i =>
        {
            var id = firstBlockadeId + (ulong)i - 1;
            // Times are in samples. For i = 2: start 2 × 250000 = 500000, end 500000 + 2 × 250000
            // / 1000 = 500500.
            var start = (ulong)(i * SampleFrequency_Hz);
            return new Blockade(id, recording.Id, 9 + i, i / 4.0, i, start, start + (ulong)(i * SampleFrequency_Hz / 1000),
                _proportions.Select(p => new FullWidthNthMaximumItem
                    { BlockadeId = id, BlockadeMagnitudeProportion = p, StartTime_Seconds = i, Duration_Seconds = i * 0.001 * (1 - p) })
                    .ToList());
        }).ToList());
        return uow.RecordingRepository.Get(recording.Id);
    }

    /// <summary>
    /// A size-and-zeta calibrated measurement of R1 (sample) against a calibration recording, with one particle
    /// per sample blockade: diameter 100 i nm, volume 1000 i nm³, zeta -10 i mV.
    /// </summary>
    public CalibratedMeasurement AddCalibratedMeasurement(Recording sampleRecording)
    {
        var calibrationRecording = AddRecording("C1", RecordingType.Calibration, 101);
        using var uow = Context.CreateUnitOfWork();
        var calibration = _measurement(RecordingType.Calibration, "Calibration");
        var sample = _measurement(RecordingType.Sample, "Sample");
        calibration.AddRecording(uow.RecordingRepository.Get(calibrationRecording.Id));
        sample.AddRecording(uow.RecordingRepository.Get(sampleRecording.Id));
        var calibratedMeasurement = new CalibratedMeasurement(calibration, sample, "CM", CalibrationType.SizeAndZeta);
        uow.CalibratedMeasurementRepository.Add(calibratedMeasurement);
        // Committed before the particles so the calibrated measurement has its Id.
        uow.Commit();

        // Ordered by Id so the particle for blockade i (i nA) gets diameter 100 i nm, volume 1000
        // i and zeta -10 i mV.
        var blockades = uow.BlockadeRepository.GetAllFromRecording(sampleRecording).OrderBy(b => b.Id).ToList();
        uow.ParticleRepository.AddRange(blockades.Select((b, i) =>
            new Particle(calibratedMeasurement, b, 100 * (i + 1), 1000 * (i + 1), -10 * (i + 1))));
        uow.Commit();
        using var graphConfigs = GraphConfigServices.CreateGraphConfigService();
        graphConfigs.AddNewGraphConfig(GraphConfigFactory.Create(calibratedMeasurement)!);
        return calibratedMeasurement;
    }

    private static Measurement _measurement(RecordingType type, string name) => new(type, CalibrationType.SizeAndZeta,
        name, ElectrolyteType.PBS_137mM, "PBS", null, 1, "Pore", "Exoid", SampleFrequency_Hz, 45f, -20, -30);

    public void Dispose()
    {
        // Tests that never opened a project have nothing to close.
        if (Context.ProjectContextIsSet) Context.CloseCurrentProject();
        Directory.Delete(Folder, true);
    }
}
