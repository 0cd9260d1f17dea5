using Domain.Services.DomainEvents;
using WellaRia.Services.Repositories;
using IdsInfrastructure.Services.Repositories;
using IdsInfrastructure.Services.Repositories.QueryServices;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Repositories;

/// <summary>
/// This repository is responsible for creating unit of work instances for working with local ids db files.
/// </summary>
public class LocalDbUnitOfWorkFactory : IUnitOfWorkFactory
{
    /// <summary>
    /// Only factories and the publisher are held; every unit of work gets its own context from the
    /// file handle.
    /// </summary>
    private readonly IParticleRepositoryFactory _particleRepositoryFactory;
    private readonly BlockadeRepositoryFactory _blockadeRepositoryFactory;
    private readonly MeasurementRepositoryFactory _measurementRepositoryFactory;
    private readonly RecordingRepositoryFactory _recordingRepositoryFactory;
    private readonly IDomainEventPublisher _domainEventPublisher;

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalDbUnitOfWorkFactory"/> class.
    /// </summary>
    public LocalDbUnitOfWorkFactory(IParticleRepositoryFactory particleRepositoryFactory, BlockadeRepositoryFactory blockadeRepositoryFactory, MeasurementRepositoryFactory measurementRepositoryFactory, RecordingRepositoryFactory recordingRepositoryFactory, IDomainEventPublisher domainEventPublisher)
    {
        _particleRepositoryFactory = particleRepositoryFactory;
        _blockadeRepositoryFactory = blockadeRepositoryFactory;
        _measurementRepositoryFactory = measurementRepositoryFactory;
        _recordingRepositoryFactory = recordingRepositoryFactory;
        _domainEventPublisher = domainEventPublisher;
    }

    /// <summary>
    /// Creates a new clean IdsDbUnitOfWork instance for working with a local ids db file.
    /// </summary>
    /// <param name="sharedDbFileHandle">The handle to the shared database file to operate on.</param>
    /// <returns>A new IdsDbUnitOfWork instance for working with a local ids db file.</returns>
    private IUnitOfWork _createUnitOfWork(ValmemexFileHandle sharedDbFileHandle)
    {
        // Create the local ids db context for the loaded file
        var context = new EF.LocalIdsDbContext(sharedDbFileHandle.FilePath);

        // Create the respective repositories for the loaded file
        BlockadeRepository blockadeRepository = _blockadeRepositoryFactory.CreateBlockadeRepository(context);
        // Every repository is built on the one context, so a single SaveChanges writes all their
        // changes together and they share any transaction begun on it.
        ParticleRepository particleRepository = _particleRepositoryFactory.CreateParticleRepository(context);
        MeasurementRepository measurementRepository = _measurementRepositoryFactory.CreateMeasurementRepository(context);
        RecordingRepository recordingRepository = _recordingRepositoryFactory.CreateRecordingRepository(context);

        // This query service is a separate instance from the ones inside the blockade repository,
        // though all run on the same context.
        var calibratedMeasurementRepository = new CalibratedMeasurementRepository(
            context, 
            new CalibratedMeasurementQueryService(context)
        );

        var measurementSubsetRepository = new MeasurementSubsetRepository(context);

        var projectRepository = new ProjectRepository(context);

        // NOTE: The repositories here are not working in a coordinated way.
        // This means that dispatching events to repositories are likely 
        // mostly irrelevant, unless the repository has cascading queries
        // to related entities.

        // Create and return the unit of work linking to the loaded file
        var unitOfWork = new LocalIdsDbUnitOfWork(
            sharedDbFileHandle,           // The handle to the shared database file
            context,
            blockadeRepository,           // The repository for blockades
            particleRepository,           // The repository for particles
            recordingRepository,          // The repository for recordings
            measurementRepository,        // The repository for measurements
            calibratedMeasurementRepository, // The repository for calibrated measurements
            measurementSubsetRepository,   // The repository for measurement subsets
            projectRepository,             // The repository for projects
            _domainEventPublisher          // The domain event publisher
        ); 
        // The unit of work owns the context and the handle: disposing it disposes both, so the
        // caller must dispose it and not reuse the handle afterwards.
        return unitOfWork;
    }

    /// <summary>
    /// Creates a new IdsDbUnitOfWork instance for working with a Local ids db file.
    /// </summary>
    /// <param name="dbFileHandle">The ValmemexFileHandle object representing the local ids db file to operate on.</param>
    /// <returns>A new IdsDbUnitOfWork instance for working with a Local ids db file.</returns>
    public IUnitOfWork CreateUnitOfWork(ValmemexFileHandle dbFileHandle)
    {
        // Each call opens a fresh context, so units of work from two calls track entities
        // independently even for the same file; disposing either disposes the handle passed in.
        return _createUnitOfWork(dbFileHandle);
    }
}
