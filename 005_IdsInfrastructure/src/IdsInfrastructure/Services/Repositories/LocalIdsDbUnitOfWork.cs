using WellaRia.DomainEvents;
using WellaRia.Entities;
using WellaRia.Services.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using WellaRia.Services.Repositories;
using IdsInfrastructure.EF;
using Domain.Services.DomainEvents;
using ValmemexCommon.Files;
using Microsoft.EntityFrameworkCore.Storage;

namespace IdsInfrastructure.Services.Repositories;

public class LocalIdsDbUnitOfWork : IUnitOfWork
{
    private ValmemexFileHandle _sharedDbFileHandle;
    private LocalIdsDbContext _context;
    
    private IDomainEventPublisher _domainEventPublisher;

    /// <summary>
    /// Events passed to BeginTransaction, held until Commit publishes them after the entity events.
    /// </summary>
    private List<IDomainEvent> _transactionEvents = new();
    private IDbContextTransaction? _transaction = null;

    // The repositories that will be used for accessing the data model
    public IRecordingRepository RecordingRepository { get; }
    public IProjectRepository ProjectRepository { get; }
    public IBlockadeRepository BlockadeRepository { get; }
    public IMeasurementRepository MeasurementRepository { get; }
    public ICalibratedMeasurementRepository CalibratedMeasurementRepository { get; }
    public IMeasurementSubsetRepository MeasurementSubsetRepository { get; }
    public IParticleRepository ParticleRepository { get; }

    public LocalIdsDbUnitOfWork(
        ValmemexFileHandle sharedDbFileHandle, 
        LocalIdsDbContext context, 
        BlockadeRepository blockadeRepository,
        ParticleRepository particleRepository,
        RecordingRepository recordingRepository,
        MeasurementRepository measurementRepository,
        CalibratedMeasurementRepository calibratedMeasurementRepository,
        MeasurementSubsetRepository measurementSubsetRepository,
        ProjectRepository projectRepository,
        IDomainEventPublisher domainEventPublisher)
    {
        _sharedDbFileHandle = sharedDbFileHandle;
        _context = context;
        _domainEventPublisher = domainEventPublisher;

        // Assign the repositories
        this.RecordingRepository = recordingRepository;
        this.ProjectRepository = projectRepository;
        this.BlockadeRepository = blockadeRepository;
        this.MeasurementRepository = measurementRepository;
        this.CalibratedMeasurementRepository = calibratedMeasurementRepository;
        this.MeasurementSubsetRepository = measurementSubsetRepository;
        this.ParticleRepository = particleRepository;
    }

    /// <summary>
    /// Lazy: it reads the entities' event lists when enumerated, so it must be materialised before
    /// the events are cleared.
    /// </summary>
    private IEnumerable<IDomainEvent> _getDomainEvents()
    {
        return _context.ChangeTracker
            .Entries<IDomainEventContainer>()
            .SelectMany(e => e.Entity.DomainEvents);
    }

    private void _clearDomainEvents()
    {
        _context.ChangeTracker.Entries<IDomainEventContainer>().ToList().ForEach(e => e.Entity.ClearDomainEvents());
    }

    private void _publishDomainEvents(IEnumerable<IDomainEvent> domainEvents)
    {
        // Any failure surfaces as DomainEventPublishingException, after the data is already
        // committed.
        try
        {
            // Even if we get an exception when dispatching, we should continue the loop
            ExceptionTolerantLoop.ForEach(domainEvents, domainEvent =>
            {
                domainEvent.Publish(_domainEventPublisher);
            });
        }
        catch (Exception e)
        {
            throw new DomainEventPublishingException(e);
        }
    }

    /// <summary>
    /// Undos all changes made in the context since last commit.
    /// </summary>
    public void ClearLocalChanges()
    {
        // Detaches every tracked entity and drops their pending events; a running transaction and
        // events passed to BeginTransaction are kept.
        _context.ChangeTracker.Clear();
    }

    /// <summary>
    /// Begins a transaction, optionally including domain events from repositories if provided.
    /// </summary>
    /// <param name="domainEvents">Optional domain events to include in the transaction.</param>
    public void BeginTransaction(IEnumerable<IDomainEvent>? domainEvents = null)
    {
        // Only one transaction at a time; only Commit resets it.
        if (_transaction is not null)
        {
            throw new InvalidOperationException("A transaction is already in progress.");
        }
        _transaction = _context.Database.BeginTransaction();
        if (domainEvents is not null)
        {
            _transactionEvents.AddRange(domainEvents);
        }
    }

    /// <summary>
    /// Saves the changes to the database file, commits the running transaction if there is one,
    /// and publishes the collected domain events afterwards.
    /// </summary>
    public void Commit()
    {
        // Capture the domain events to be dispatched after the transaction is committed
        var events = _getDomainEvents().ToList();
        // If SaveChanges or the commit throws, entity events, transaction events and the open
        // transaction all remain for a retry.
        events.AddRange(_transactionEvents);

        // Save changes to the database context
        _context.SaveChanges();

        // Commit the transaction
        _transaction?.Commit();
        // Without a transaction the commit is skipped and SaveChanges uses its own. Resetting lets
        // BeginTransaction run again.
        _transaction = null;

        // Clear the domain events after the transaction is committed
        _transactionEvents.Clear();

        // Cleared before publishing, so a handler that commits this unit of work again does not
        // republish these events.
        _clearDomainEvents();

        // Dispatch the domain events after the transaction is committed
        _publishDomainEvents(events);
    }

    public void Dispose()
    {
        // Transaction first: disposing it uncommitted rolls it back while the context is still
        // open. The handle goes last.
        _transaction?.Dispose();
        _context.Dispose();
        _sharedDbFileHandle.Dispose();
    }
}
