/*
 * Builds the whole SQLite schema for the application in one migration and can remove it again. Up
 * creates seventeen tables, then adds indexes on the foreign-key columns. Up creates every table
 * after the tables it references. Down drops the same seventeen tables in the reverse dependency
 * order. Most relationships cascade on delete, so removing a Project, Recording, Measurement or
 * CalibratedMeasurement row also removes the rows that hang off it. The one exception is
 * CalibratedMeasurement.FilterId, which has no delete action.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Application.Migrations
{
    public partial class init1 : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Creates the tables in three groups. The first three (CalibratedMeasurementFilter,
        /// Measurement, Project) reference nothing. The next tables refer only to tables already
        /// created. The indexes come last, after every table they point at exists. Each
        /// "Sqlite:Autoincrement" annotation turns the INTEGER primary key into an AUTOINCREMENT
        /// column. SQLite then hands out ids that are never reused, even after the highest row is
        /// deleted.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CalibratedMeasurementId here is a plain column with no foreign key, so the database
            // does not check it against any table. The enforced link between filters and
            // calibrated measurements runs the other way, through CalibratedMeasurement.FilterId
            // further down.
            migrationBuilder.CreateTable(
                name: "CalibratedMeasurementFilter",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CalibratedMeasurementId = table.Column<long>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CalibratedMeasurementFilter", x => x.Id);
                });

            // A Measurement groups recordings (through MeasurementRecording) and calibrated
            // measurements (through MeasurementCalibratedMeasurement) rather than holding foreign
            // keys itself. The three REAL columns marked nullable may be absent, while the
            // non-nullable numeric columns always need a value on insert.
            migrationBuilder.CreateTable(
                name: "Measurement",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MeasurementName = table.Column<string>(type: "TEXT", nullable: true),
                    RecordingType = table.Column<int>(type: "INTEGER", nullable: false),
                    CalibrationType = table.Column<int>(type: "INTEGER", nullable: false),
                    ElectrolyteType = table.Column<int>(type: "INTEGER", nullable: false),
                    DeviceType = table.Column<string>(type: "TEXT", nullable: true),
                    NanoporeId = table.Column<string>(type: "TEXT", nullable: true),
                    SampleFrequency_Hz = table.Column<uint>(type: "INTEGER", nullable: false),
                    Stretch_mm = table.Column<float>(type: "REAL", nullable: false),
                    DilutionFactor = table.Column<double>(type: "REAL", nullable: false),
                    NanoporeZeta_mV = table.Column<double>(type: "REAL", nullable: true),
                    CalibrationParticleZetaMean_mV = table.Column<double>(type: "REAL", nullable: true),
                    RawConcentration_pPerMl = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Measurement", x => x.Id);
                });

            // Project is the root of the recording data: deleting a project cascades to its
            // Recording rows and from there to blockades, sample batches, particles and graph
            // configs. The two time columns are TEXT, so any ordering or comparison done in SQL
            // works on the stored strings.
            migrationBuilder.CreateTable(
                name: "Project",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Author = table.Column<string>(type: "TEXT", nullable: true),
                    ProjectName = table.Column<string>(type: "TEXT", nullable: true),
                    LastSavedTimeUtc = table.Column<string>(type: "TEXT", nullable: true),
                    LastModifiedTimeUtc = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Project", x => x.Id);
                });

            // FilterId is nullable, so a calibrated measurement may exist without a filter.
            // Several calibrated measurements may share one filter, because
            // IX_CalibratedMeasurement_FilterId is created without unique.
            migrationBuilder.CreateTable(
                name: "CalibratedMeasurement",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    CalibrationType = table.Column<int>(type: "INTEGER", nullable: false),
                    FilterId = table.Column<ulong>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CalibratedMeasurement", x => x.Id);
                    // No onDelete is passed, so the database neither cascades nor clears FilterId.
                    // Where SQLite enforces foreign keys, deleting a CalibratedMeasurementFilter
                    // still referenced here fails until the reference is removed or nulled.
                    table.ForeignKey(
                        name: "FK_CalibratedMeasurement_CalibratedMeasurementFilter_FilterId",
                        column: x => x.FilterId,
                        principalTable: "CalibratedMeasurementFilter",
                        principalColumn: "Id");
                });

            // Each clause row is one PredicateProperty / PredicateOperation / NumericOperand
            // triple belonging to a filter. A filter can own any number of clauses, and the
            // clauses go away with the filter through the cascade below.
            migrationBuilder.CreateTable(
                name: "CalibratedMeasurementFilterClause",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CalibratedMeasurementFilterId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    PredicateProperty = table.Column<int>(type: "INTEGER", nullable: false),
                    PredicateOperation = table.Column<int>(type: "INTEGER", nullable: false),
                    NumericOperand = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CalibratedMeasurementFilterClause", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CalibratedMeasurementFilterClause_CalibratedMeasurementFilter_CalibratedMeasurementFilterId",
                        column: x => x.CalibratedMeasurementFilterId,
                        principalTable: "CalibratedMeasurementFilter",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The Id here is a uint column. MeasurementFilterClause.MeasurementFilterId further
            // down uses the same type, so the foreign key and the key it points at match.
            migrationBuilder.CreateTable(
                name: "MeasurementFilter",
                columns: table => new
                {
                    Id = table.Column<uint>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MeasurementId = table.Column<long>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasurementFilter", x => x.Id);
                    // Combined with the unique IX_MeasurementFilter_MeasurementId index, this
                    // makes the relation one-to-one at most. A measurement can have zero or one
                    // filter, and deleting the measurement deletes its filter and, by the next
                    // cascade, the filter's clauses.
                    table.ForeignKey(
                        name: "FK_MeasurementFilter_Measurement_MeasurementId",
                        column: x => x.MeasurementId,
                        principalTable: "Measurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Recording stores the per-run settings. Its bulk data lives in child tables:
            // SampleBatch for raw samples, Blockade for detected events. ProjectId is required, so
            // every recording must belong to an existing project.
            migrationBuilder.CreateTable(
                name: "Recording",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    ElectrolyteName = table.Column<string>(type: "TEXT", nullable: true),
                    InvestigationId = table.Column<string>(type: "TEXT", nullable: true),
                    DeviceId = table.Column<string>(type: "TEXT", nullable: true),
                    DeviceType = table.Column<string>(type: "TEXT", nullable: true),
                    SampleName = table.Column<string>(type: "TEXT", nullable: true),
                    NanoporeId = table.Column<string>(type: "TEXT", nullable: true),
                    ElectrolyteType = table.Column<int>(type: "INTEGER", nullable: false),
                    RecordingType = table.Column<int>(type: "INTEGER", nullable: false),
                    CalibrationParticleDiameter_nm = table.Column<double>(type: "REAL", nullable: false),
                    CalibrationRawConcentration_pPerMl = table.Column<double>(type: "REAL", nullable: false),
                    DilutionFactor = table.Column<double>(type: "REAL", nullable: false),
                    RecordingPressure = table.Column<int>(type: "INTEGER", nullable: false),
                    RecordingBias = table.Column<int>(type: "INTEGER", nullable: false),
                    RecordingStretch = table.Column<float>(type: "REAL", nullable: false),
                    SampleFrequency_Hz = table.Column<uint>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Recording", x => x.Id);
                    // Cascade means deleting a project removes its recordings. Through the
                    // Recording foreign keys on Blockade, SampleBatch, MeasurementRecording and
                    // GraphConfig, it also removes everything attached to those recordings.
                    table.ForeignKey(
                        name: "FK_Recording_Project_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Project",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table for the many-to-many link between Measurement and CalibratedMeasurement.
            // It has no Id column of its own, so a link is identified only by its two keys.
            migrationBuilder.CreateTable(
                name: "MeasurementCalibratedMeasurement",
                columns: table => new
                {
                    MeasurementId = table.Column<long>(type: "INTEGER", nullable: false),
                    CalibratedMeasurementId = table.Column<ulong>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key forbids storing the same pair twice; inserting (5, 9) a
                    // second time fails. Because MeasurementId is the key's leading column,
                    // lookups by measurement use this key. Only CalibratedMeasurementId needs its
                    // own index, which is created later.
                    table.PrimaryKey("PK_MeasurementCalibratedMeasurement", x => new { x.MeasurementId, x.CalibratedMeasurementId });
                    table.ForeignKey(
                        name: "FK_MeasurementCalibratedMeasurement_CalibratedMeasurement_CalibratedMeasurementId",
                        column: x => x.CalibratedMeasurementId,
                        principalTable: "CalibratedMeasurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_MeasurementCalibratedMeasurement_Measurement_MeasurementId",
                        column: x => x.MeasurementId,
                        principalTable: "Measurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A subset belongs to exactly one calibrated measurement, since
            // CalibratedMeasurementId is required. Its selection rules are stored as
            // MeasurementSubsetClause rows rather than in this table.
            migrationBuilder.CreateTable(
                name: "MeasurementSubset",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MeasurementSubsetName = table.Column<string>(type: "TEXT", nullable: true),
                    CalibratedMeasurementId = table.Column<ulong>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasurementSubset", x => x.Id);
                    table.ForeignKey(
                        name: "FK_MeasurementSubset_CalibratedMeasurement_CalibratedMeasurementId",
                        column: x => x.CalibratedMeasurementId,
                        principalTable: "CalibratedMeasurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Same clause layout as CalibratedMeasurementFilterClause and MeasurementSubsetClause,
            // but with uint keys to match MeasurementFilter.Id.
            migrationBuilder.CreateTable(
                name: "MeasurementFilterClause",
                columns: table => new
                {
                    Id = table.Column<uint>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MeasurementFilterId = table.Column<uint>(type: "INTEGER", nullable: false),
                    PredicateProperty = table.Column<int>(type: "INTEGER", nullable: false),
                    PredicateOperation = table.Column<int>(type: "INTEGER", nullable: false),
                    NumericOperand = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasurementFilterClause", x => x.Id);
                    table.ForeignKey(
                        name: "FK_MeasurementFilterClause_MeasurementFilter_MeasurementFilterId",
                        column: x => x.MeasurementFilterId,
                        principalTable: "MeasurementFilter",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each blockade belongs to one recording. BlockadeStartIndex and BlockadeEndIndex are
            // stored as independent columns with no constraint between them, so any ordering
            // between the two is up to the code that writes the rows.
            migrationBuilder.CreateTable(
                name: "Blockade",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RecordingId = table.Column<long>(type: "INTEGER", nullable: false),
                    BlockadeStartIndex = table.Column<ulong>(type: "INTEGER", nullable: false),
                    BlockadeEndIndex = table.Column<ulong>(type: "INTEGER", nullable: false),
                    BaselineSignal = table.Column<double>(type: "REAL", nullable: false),
                    BlockadeMagnitude = table.Column<double>(type: "REAL", nullable: false),
                    AverageNoiseSignal = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Blockade", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Blockade_Recording_RecordingId",
                        column: x => x.RecordingId,
                        principalTable: "Recording",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table for the many-to-many link between Measurement and Recording. A recording
            // can belong to several measurements, and a measurement can draw on several
            // recordings.
            migrationBuilder.CreateTable(
                name: "MeasurementRecording",
                columns: table => new
                {
                    MeasurementId = table.Column<long>(type: "INTEGER", nullable: false),
                    RecordingId = table.Column<long>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // As with MeasurementCalibratedMeasurement, the composite key rejects
                    // duplicate pairs and serves lookups by MeasurementId.
                    // IX_MeasurementRecording_RecordingId covers lookups from the recording side.
                    table.PrimaryKey("PK_MeasurementRecording", x => new { x.MeasurementId, x.RecordingId });
                    table.ForeignKey(
                        name: "FK_MeasurementRecording_Measurement_MeasurementId",
                        column: x => x.MeasurementId,
                        principalTable: "Measurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_MeasurementRecording_Recording_RecordingId",
                        column: x => x.RecordingId,
                        principalTable: "Recording",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Raw sample data for a recording is split across many rows. Each row records where
            // its batch starts and how many samples it holds, and carries the samples as an opaque
            // BLOB. The schema does not tie the blob's length to BatchSize_Samples.
            migrationBuilder.CreateTable(
                name: "SampleBatch",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RecordingId = table.Column<long>(type: "INTEGER", nullable: false),
                    BatchStartSampleIndex = table.Column<ulong>(type: "INTEGER", nullable: false),
                    BatchSize_Samples = table.Column<int>(type: "INTEGER", nullable: false),
                    SamplesBytes = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SampleBatch", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SampleBatch_Recording_RecordingId",
                        column: x => x.RecordingId,
                        principalTable: "Recording",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A GraphConfig row can point at a measurement, a recording, a calibrated measurement
            // or a subset through four nullable columns. Nothing in the schema requires exactly
            // one of them to be set.
            migrationBuilder.CreateTable(
                name: "GraphConfig",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Colour = table.Column<string>(type: "TEXT", nullable: true),
                    MarkerEnum = table.Column<int>(type: "INTEGER", nullable: false),
                    MeasurementId = table.Column<long>(type: "INTEGER", nullable: true),
                    RecordingId = table.Column<long>(type: "INTEGER", nullable: true),
                    CalibratedMeasurementId = table.Column<ulong>(type: "INTEGER", nullable: true),
                    MeasurementSubsetId = table.Column<ulong>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    // Every one of the four foreign keys cascades, so a graph config disappears
                    // when any entity it points at is deleted.
                    table.PrimaryKey("PK_GraphConfig", x => x.Id);
                    table.ForeignKey(
                        name: "FK_GraphConfig_CalibratedMeasurement_CalibratedMeasurementId",
                        column: x => x.CalibratedMeasurementId,
                        principalTable: "CalibratedMeasurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_GraphConfig_MeasurementSubset_MeasurementSubsetId",
                        column: x => x.MeasurementSubsetId,
                        principalTable: "MeasurementSubset",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_GraphConfig_Measurement_MeasurementId",
                        column: x => x.MeasurementId,
                        principalTable: "Measurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_GraphConfig_Recording_RecordingId",
                        column: x => x.RecordingId,
                        principalTable: "Recording",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Clauses for a subset, with the same three-part predicate layout as the filter clause
            // tables. Deleting the subset deletes its clauses through the cascade below.
            migrationBuilder.CreateTable(
                name: "MeasurementSubsetClause",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MeasurementSubsetId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    PredicateProperty = table.Column<int>(type: "INTEGER", nullable: false),
                    PredicateOperation = table.Column<int>(type: "INTEGER", nullable: false),
                    NumericOperand = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasurementSubsetClause", x => x.Id);
                    table.ForeignKey(
                        name: "FK_MeasurementSubsetClause_MeasurementSubset_MeasurementSubsetId",
                        column: x => x.MeasurementSubsetId,
                        principalTable: "MeasurementSubset",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row belongs to one blockade and carries a BlockadeMagnitudeProportion plus
            // three optional timing values. The timing values are nullable, so a row can exist
            // with no times computed.
            migrationBuilder.CreateTable(
                name: "FullWidthNthMaximumItem",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BlockadeId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    BlockadeMagnitudeProportion = table.Column<double>(type: "REAL", nullable: false),
                    StartTime_Seconds = table.Column<double>(type: "REAL", nullable: true),
                    Duration_Seconds = table.Column<double>(type: "REAL", nullable: true),
                    TrailingDuration_Seconds = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FullWidthNthMaximumItem", x => x.Id);
                    table.ForeignKey(
                        name: "FK_FullWidthNthMaximumItem_Blockade_BlockadeId",
                        column: x => x.BlockadeId,
                        principalTable: "Blockade",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A particle ties one blockade to one calibrated measurement. The same blockade can
            // therefore yield different particle rows under different calibrated measurements,
            // since no unique index covers the pair.
            migrationBuilder.CreateTable(
                name: "Particle",
                columns: table => new
                {
                    Id = table.Column<ulong>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BlockadeId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    CalibratedMeasurementId = table.Column<ulong>(type: "INTEGER", nullable: false),
                    Diameter_nM = table.Column<double>(type: "REAL", nullable: false),
                    Volume_nMCubed = table.Column<double>(type: "REAL", nullable: false),
                    Charge_mV = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Particle", x => x.Id);
                    // Both foreign keys cascade, so a particle is removed when either its blockade
                    // or its calibrated measurement is deleted. Deleting a Project reaches
                    // particles through Recording and Blockade.
                    table.ForeignKey(
                        name: "FK_Particle_Blockade_BlockadeId",
                        column: x => x.BlockadeId,
                        principalTable: "Blockade",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Particle_CalibratedMeasurement_CalibratedMeasurementId",
                        column: x => x.CalibratedMeasurementId,
                        principalTable: "CalibratedMeasurement",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign-key columns automatically. These non-unique indexes
            // let parent-to-child lookups and cascade deletes find child rows without scanning the
            // whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_Blockade_RecordingId",
                table: "Blockade",
                column: "RecordingId");

            migrationBuilder.CreateIndex(
                name: "IX_CalibratedMeasurement_FilterId",
                table: "CalibratedMeasurement",
                column: "FilterId");

            migrationBuilder.CreateIndex(
                name: "IX_CalibratedMeasurementFilterClause_CalibratedMeasurementFilterId",
                table: "CalibratedMeasurementFilterClause",
                column: "CalibratedMeasurementFilterId");

            migrationBuilder.CreateIndex(
                name: "IX_FullWidthNthMaximumItem_BlockadeId",
                table: "FullWidthNthMaximumItem",
                column: "BlockadeId");

            // The four GraphConfig indexes are unique, giving each measurement, recording,
            // calibrated measurement and subset at most one graph config. SQLite lets a unique
            // index hold many NULLs, so rows leaving a column empty do not collide.
            migrationBuilder.CreateIndex(
                name: "IX_GraphConfig_CalibratedMeasurementId",
                table: "GraphConfig",
                column: "CalibratedMeasurementId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_GraphConfig_MeasurementId",
                table: "GraphConfig",
                column: "MeasurementId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_GraphConfig_MeasurementSubsetId",
                table: "GraphConfig",
                column: "MeasurementSubsetId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_GraphConfig_RecordingId",
                table: "GraphConfig",
                column: "RecordingId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_MeasurementCalibratedMeasurement_CalibratedMeasurementId",
                table: "MeasurementCalibratedMeasurement",
                column: "CalibratedMeasurementId");

            // Unique, which is what limits each measurement to a single MeasurementFilter.
            migrationBuilder.CreateIndex(
                name: "IX_MeasurementFilter_MeasurementId",
                table: "MeasurementFilter",
                column: "MeasurementId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_MeasurementFilterClause_MeasurementFilterId",
                table: "MeasurementFilterClause",
                column: "MeasurementFilterId");

            migrationBuilder.CreateIndex(
                name: "IX_MeasurementRecording_RecordingId",
                table: "MeasurementRecording",
                column: "RecordingId");

            migrationBuilder.CreateIndex(
                name: "IX_MeasurementSubset_CalibratedMeasurementId",
                table: "MeasurementSubset",
                column: "CalibratedMeasurementId");

            migrationBuilder.CreateIndex(
                name: "IX_MeasurementSubsetClause_MeasurementSubsetId",
                table: "MeasurementSubsetClause",
                column: "MeasurementSubsetId");

            migrationBuilder.CreateIndex(
                name: "IX_Particle_BlockadeId",
                table: "Particle",
                column: "BlockadeId");

            migrationBuilder.CreateIndex(
                name: "IX_Particle_CalibratedMeasurementId",
                table: "Particle",
                column: "CalibratedMeasurementId");

            migrationBuilder.CreateIndex(
                name: "IX_Recording_ProjectId",
                table: "Recording",
                column: "ProjectId");

            migrationBuilder.CreateIndex(
                name: "IX_SampleBatch_RecordingId",
                table: "SampleBatch",
                column: "RecordingId");
        }

        /// <summary>
        /// Undoes Up by dropping all seventeen tables and nothing else. SQLite drops a table's
        /// indexes along with it, so there are no separate DropIndex calls. The drop order matters:
        /// each table is dropped only after every table with a foreign key pointing at it.
        /// </summary>
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The first nine drops are leaf tables that no other table references, so their order
            // among themselves does not matter.
            migrationBuilder.DropTable(
                name: "CalibratedMeasurementFilterClause");

            migrationBuilder.DropTable(
                name: "FullWidthNthMaximumItem");

            migrationBuilder.DropTable(
                name: "GraphConfig");

            migrationBuilder.DropTable(
                name: "MeasurementCalibratedMeasurement");

            migrationBuilder.DropTable(
                name: "MeasurementFilterClause");

            migrationBuilder.DropTable(
                name: "MeasurementRecording");

            migrationBuilder.DropTable(
                name: "MeasurementSubsetClause");

            migrationBuilder.DropTable(
                name: "Particle");

            migrationBuilder.DropTable(
                name: "SampleBatch");

            // MeasurementFilter can go now because MeasurementFilterClause, its only dependent, is
            // already dropped.
            migrationBuilder.DropTable(
                name: "MeasurementFilter");

            migrationBuilder.DropTable(
                name: "MeasurementSubset");

            // Blockade follows Particle and FullWidthNthMaximumItem, the two tables that reference
            // it.
            migrationBuilder.DropTable(
                name: "Blockade");

            // Measurement is dropped only after MeasurementFilter, MeasurementRecording,
            // MeasurementCalibratedMeasurement and GraphConfig, which all point at it.
            migrationBuilder.DropTable(
                name: "Measurement");

            // CalibratedMeasurement waits for MeasurementSubset, Particle, GraphConfig and
            // MeasurementCalibratedMeasurement to go first.
            migrationBuilder.DropTable(
                name: "CalibratedMeasurement");

            // Recording waits for Blockade, SampleBatch, MeasurementRecording and GraphConfig to
            // go first.
            migrationBuilder.DropTable(
                name: "Recording");

            // CalibratedMeasurementFilter is referenced by CalibratedMeasurement and by its clause
            // table, both already dropped.
            migrationBuilder.DropTable(
                name: "CalibratedMeasurementFilter");

            // Project goes last because Recording, its only dependent, has just been dropped.
            migrationBuilder.DropTable(
                name: "Project");
        }
    }
}
