/*
 * Checks the SQLite schema of a project database against the Entity Framework model in three ways.
 * The migrations snapshot must show no differences from the design-time model. A full migration
 * must create exactly the model's tables, columns, nullability and foreign keys. A database left
 * at the init1 migration must, once upgraded, carry its measurement filter clause over to its
 * recording. Each test works in its own temporary folder, which is deleted with its contents on
 * dispose.
 */
using IdsInfrastructure.EF;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaRia.Entities.SelectionCriteria;

namespace Infrastructure.Tests;

public class DatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary directory and
    /// database file.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("ids-db-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void SnapshotMatchesTheModel()
    {
        using var context = new LocalIdsDbContext(Path.Combine(_dir, "Project.db"));
        // The snapshot model read from the migrations assembly has to go through the runtime
        // initializer before it can give a relational model to the differ.
        var snapshot = context.GetService<IMigrationsAssembly>().ModelSnapshot!.Model;
        var snapshotModel = context.GetService<IModelRuntimeInitializer>().Initialize(snapshot);
        var designModel = context.GetService<IDesignTimeModel>().Model;

        // Any difference means the model has changed without a matching change to the migration
        // snapshot.
        var differences = context.GetService<IMigrationsModelDiffer>()
            .GetDifferences(snapshotModel.GetRelationalModel(), designModel.GetRelationalModel());

        Assert.Empty(differences);
    }

    [Fact]
    public void MigrateMakesEveryTableAndColumnOfTheModel()
    {
        var dbPath = Path.Combine(_dir, "Project.db");
        using var context = new LocalIdsDbContext(dbPath);
        context.Database.Migrate();

        Assert.Empty(context.Database.GetPendingMigrations());
        using var connection = new SqliteConnection($"Data Source={dbPath};Pooling=False");
        connection.Open();
        var tables = context.Model.GetRelationalModel().Tables.ToList();
        // Both name lists are sorted, so table order does not matter. SQLite's internal tables and
        // the migrations history table are left out because the model does not contain them.
        Assert.Equal(tables.Select(t => t.Name).Order(), _query(connection,
            "SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%' AND name <> '__EFMigrationsHistory'",
            r => r.GetString(0)).Order());

        foreach (var table in tables)
        {
            var expected = table.Columns.Select(c => $"{c.Name} {c.StoreType} {(c.IsNullable ? "NULL" : "NOT NULL")}").Order();
            var actual = _query(connection, $"PRAGMA table_info('{table.Name}')",
                r => $"{r.GetString(1)} {r.GetString(2)} {(r.GetInt64(3) == 0 && r.GetInt64(5) == 0 ? "NULL" : "NOT NULL")}");
            Assert.Equal(expected, actual.Order());

            var expectedKeys = table.ForeignKeyConstraints
                .Select(fk => $"{string.Join(",", fk.Columns.Select(c => c.Name))}->{fk.PrincipalTable.Name} {fk.OnDeleteAction}").Order();
            // In foreign_key_list, column 3 is the referencing column, 2 the parent table and 6
            // the on_delete text. That text is mapped to a ReferentialAction name so it can match
            // the model's OnDeleteAction.
            var actualKeys = _query(connection, $"PRAGMA foreign_key_list('{table.Name}')",
                r => $"{r.GetString(3)}->{r.GetString(2)} {_referentialAction(r.GetString(6))}");
            Assert.Equal(expectedKeys, actualKeys.Order());
        }
    }

    [Fact]
    public void UpgradeOfAnInit1ProjectMovesMeasurementFiltersToTheirRecordings()
    {
        var dbPath = Path.Combine(_dir, "Project.db");
        using (var context = new LocalIdsDbContext(dbPath))
        {
            // Migrating only up to init1 means the raw inserts below run against that older
            // schema, where filters belong to measurements.
            context.GetService<IMigrator>().Migrate("20251106214046_init1");
            context.Database.ExecuteSqlRaw("""
                INSERT INTO Project VALUES (1, 'Author', 'Old', '2025-01-01T00:00:00Z', '2025-01-01T00:00:00Z');
                INSERT INTO Recording (Id, ProjectId, ElectrolyteName, InvestigationId, DeviceId, DeviceType, SampleName, NanoporeId,
                    ElectrolyteType, RecordingType, CalibrationParticleDiameter_nm, CalibrationRawConcentration_pPerMl,
                    DilutionFactor, RecordingPressure, RecordingBias, RecordingStretch, SampleFrequency_Hz)
                    VALUES (1, 1, 'PBS', 'I', 'D', 'Exoid', 'R1', 'P', 0, 1, 100, 0, 1, 500, 100, 45, 250000);
                INSERT INTO Measurement (Id, MeasurementName, RecordingType, CalibrationType, ElectrolyteType, DeviceType,
                    NanoporeId, SampleFrequency_Hz, Stretch_mm, DilutionFactor) VALUES (1, 'M', 1, 0, 0, 'Exoid', 'P', 250000, 45, 1);
                INSERT INTO MeasurementRecording VALUES (1, 1);
                INSERT INTO MeasurementFilter VALUES (1, 1);
                INSERT INTO MeasurementFilterClause VALUES (1, 1, 2, 0, 1.5);
                INSERT INTO Measurement (Id, MeasurementName, RecordingType, CalibrationType, ElectrolyteType, DeviceType,
                    NanoporeId, SampleFrequency_Hz, Stretch_mm, DilutionFactor) VALUES (2, 'M2', 1, 0, 0, 'Exoid', 'P', 250000, 45, 1);
                INSERT INTO MeasurementRecording VALUES (2, 1);
                INSERT INTO MeasurementFilter VALUES (2, 2);
                INSERT INTO MeasurementFilterClause VALUES (2, 2, 2, 2, 9);
                """);
            // Four migrations remain after init1, so the upgrade below runs through all of them.
            Assert.Equal(4, context.Database.GetPendingMigrations().Count());
        }

        using (var context = new LocalIdsDbContext(dbPath))
        {
            // A new context runs the remaining migrations on the populated file.
            context.Database.Migrate();

            // Filter and its clauses are loaded through a string include path so that
            // UserDefinedClauses is filled from the database.
            var recording = context.Recording.Include("Filter._clauses").Single();
            var clause = Assert.Single(recording.Filter!.UserDefinedClauses);
            Assert.Equal(PredicateProperty.BlockadeMagnitude_nA, clause.PredicateProperty);
            Assert.Equal(PredicateOperationType.GreaterThan, clause.PredicateOperation);
            Assert.Equal(1.5, clause.NumericOperand);
            // v2.6.0 ungroups sample measurements that no calibrated measurement uses.
            Assert.Empty(context.Measurement);
            // The project row comes through the upgrade with its name unchanged.
            Assert.Equal("Old", context.Project.Single().ProjectName);
        }
    }

    /// <summary>
    /// Any text not listed, including SQLite's "NO ACTION", maps to NoAction.
    /// </summary>
    private static string _referentialAction(string onDelete) => onDelete switch
    {
        "CASCADE" => nameof(ReferentialAction.Cascade),
        "SET NULL" => nameof(ReferentialAction.SetNull),
        "RESTRICT" => nameof(ReferentialAction.Restrict),
        _ => nameof(ReferentialAction.NoAction)
    };

    /// <summary>
    /// Runs one query on the open connection and maps each row with read, keeping the row order
    /// SQLite returns. The command and reader are disposed before returning.
    /// </summary>
    private static List<T> _query<T>(SqliteConnection connection, string sql, Func<SqliteDataReader, T> read)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        var values = new List<T>();
        while (reader.Read()) values.Add(read(reader));
        return values;
    }
}
