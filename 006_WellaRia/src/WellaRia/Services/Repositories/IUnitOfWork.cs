using WellaRia.DomainEvents;
using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Repositories;

/// <summary>
/// A unit of work coordinates the work of a project. A single project may have mutliple unit of works.
/// Unit of works ensure consistency across a single transaction
/// </summary>
public interface IUnitOfWork : IDisposable
{
	// Repositories
	IParticleRepository ParticleRepository { get; }
	/// <summary>
	/// Repositories are reached through the unit of work so that work across them shares its
	/// transaction. BeginTransaction must come before Commit. Domain events given to
	/// BeginTransaction are raised only after a successful Commit.
	/// </summary>
	IRecordingRepository RecordingRepository { get; }
	IProjectRepository ProjectRepository { get; }
	IBlockadeRepository BlockadeRepository { get; }
	IMeasurementRepository MeasurementRepository { get; }
	ICalibratedMeasurementRepository CalibratedMeasurementRepository { get; }
	IMeasurementSubsetRepository MeasurementSubsetRepository { get; }
	
	/// <summary>
	/// Starts a new transaction for this unit of work
	/// </summary>
	/// <param name="domainEvents">Events to be raised on this unit of work after the transaction has been committed</param>
	void BeginTransaction(IEnumerable<IDomainEvent>? domainEvents = null);
	/// <summary>
	/// Commits the transaction. If an error occurrs, the transaction is rolled back and an exception is raised.
	/// On successful commitment of the transaction, all domain events are raised. Successful event handlers
	/// are run in an extra wrapping transaction and will cause the above exception to be thrown
	/// </summary>
	void Commit();
}
