/*
 * Defines the SQLite-backed EF Core context for a single project database file. It exposes a set
 * for each stored entity and builds its connection from DbFilePath when the context is configured.
 * OnModelCreating applies each entity's configuration class by hand. DbFilePath must be set before
 * the first query or migration, because OnConfiguring reads it at that point. The junction sets
 * MeasurementRecording and MeasurementCalibratedMeasurement back the many-to-many links that
 * MeasurementEntityConfiguration declares.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.JunctionTables;
using IdsInfrastructure.DataStructures.Widgets;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.EF;

public class LocalIdsDbContext : DbContext
{
    public virtual DbSet<Project> Project { get; set; }
    public virtual DbSet<Recording> Recording { get; set; }
    public virtual DbSet<Measurement> Measurement { get; set; }
    public virtual DbSet<CalibratedMeasurement> CalibratedMeasurement { get; set; }
    public virtual DbSet<Particle> Particle { get; set; }
    public virtual DbSet<Blockade> Blockade { get; set; }
    public virtual DbSet<MeasurementSubset> MeasurementSubset { get; set; }
    public virtual DbSet<MeasurementRecording> MeasurementRecording { get; set; }
    public virtual DbSet<MeasurementCalibratedMeasurement> MeasurementCalibratedMeasurement { get; set; }
    public virtual DbSet<FullWidthNthMaximumItem> FullWidthNthMaximumItem { get; set; }
    public virtual DbSet<ProjectItemGraphConfig> GraphConfig { get; set; }
    /// <summary>
    /// OnConfiguring reads this path when the context is first used. Changing it afterwards does
    /// not reconnect a context that is already configured.
    /// </summary>
    public string DbFilePath { get; set; }

    /// <summary>
    /// Falls back to a fixed default database path. WorkingDirectoryFactory uses the overload that
    /// takes a path instead.
    /// </summary>
    public LocalIdsDbContext()
    {
        DbFilePath = @"C:\Users\JaneDoe\Documents\IDS Work\Test Project\Project.Db";
    }

    public LocalIdsDbContext(string dbFilePath)
    {
        DbFilePath = dbFilePath;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Pooling=False stops the SQLite provider from keeping the connection in a pool after
        // disposal, so disposing the context releases the database file.
        string connectionString = @"Data Source=" + DbFilePath + ";" + "Pooling=False;";
        // Migrations are looked up in the assembly named Application, not in this one.
        // EnableDetailedErrors adds more detail to exceptions raised while reading query results.
        optionsBuilder.UseSqlite(connectionString, b => b.MigrationsAssembly("Application")).EnableDetailedErrors();
    }

    /// <summary>
    /// Configurations are applied explicitly instead of being scanned from the assembly. A new
    /// configuration class therefore has no effect until a line is added here. Two of the classes
    /// come from the Domain.DataStructures.DbContexts namespace.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        new Domain.DataStructures.DbContexts.RecordingEntityConfiguration().Configure(modelBuilder.Entity<Recording>());
        new MeasurementEntityConfiguration().Configure(modelBuilder.Entity<Measurement>());
        new CalibratedMeasurementEntityConfiguration().Configure(modelBuilder.Entity<CalibratedMeasurement>());
        new ParticleEntityConfiguration().Configure(modelBuilder.Entity<Particle>());
        new BlockadeEntityConfiguration().Configure(modelBuilder.Entity<Blockade>());
        new MeasurementSubsetEntityConfiguration().Configure(modelBuilder.Entity<MeasurementSubset>());
        new ProjectEntityConfiguration().Configure(modelBuilder.Entity<Project>());
        new CalibratedMeasurementFilterEntityConfiguration()
            .Configure(modelBuilder.Entity<CalibratedMeasurementFilter>());
        new GraphConfigEntityConfiguration().Configure(modelBuilder.Entity<ProjectItemGraphConfig>());
        new Domain.DataStructures.DbContexts.CalibratedMeasurementFilterClauseEntityConfiguration().Configure(
            modelBuilder.Entity<CalibratedMeasurementFilterClause>());
        new MeasurementSubsetClauseEntityConfiguration().Configure(modelBuilder.Entity<MeasurementSubsetClause>());
        new FullWidthNthMaximumItemEntityConfiguration().Configure(modelBuilder.Entity<FullWidthNthMaximumItem>());
        new RecordingFilterEntityConfiguration().Configure(modelBuilder.Entity<RecordingFilter>());
        new RecordingFilterClauseEntityConfiguration().Configure(modelBuilder.Entity<RecordingFilterClause>());
        new MeasurementRecordingEntityConfiguration().Configure(modelBuilder.Entity<MeasurementRecording>());
        new MeasurementCalibratedMeasurementEntityConfiguration().Configure(modelBuilder.Entity<MeasurementCalibratedMeasurement>());
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        base.ConfigureConventions(configurationBuilder);
    }
}
