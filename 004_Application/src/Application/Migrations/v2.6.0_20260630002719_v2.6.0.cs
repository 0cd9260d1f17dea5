/*
 * Moves the local database to the v2.6.0 schema. First, sixteen TEXT columns across Recording,
 * Project, MeasurementSubset, Measurement, GraphConfig and CalibratedMeasurement change from
 * nullable to NOT NULL with an empty-string default. Then raw SQL deletes each Measurement row
 * whose RecordingType is 1 and that no MeasurementCalibratedMeasurement row links to. EF Core runs
 * Up when the database is migrated forward past this migration's ID. Down throws, so the change is
 * one-way. BuildTargetModel describes the whole entity model as it stands after Up, and EF passes
 * it as this migration's target model when generating the SQL.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using IdsInfrastructure.EF;

#nullable disable

namespace Application.Migrations
{
    /// <summary>
    /// Binds this migration to LocalIdsDbContext, so only that context's migrator applies it. The
    /// ID in the Migration attribute orders it among that context's migrations. It is also the
    /// value recorded in the migrations history table once Up completes.
    /// </summary>
    [DbContext(typeof(LocalIdsDbContext))]
    [Migration("20260630002719_v2.6.0")]
    public class v260 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each AlterColumn below makes a nullable TEXT column NOT NULL with an empty-string
            // default. The old* arguments describe the column as it was, so EF can tell what
            // changed. The default is what lets the constraint be added when existing rows already
            // hold NULL. SQLite cannot alter a column in place, so the EF SQLite provider performs
            // changes like this by rebuilding the table rather than with ALTER TABLE.
            migrationBuilder.AlterColumn<string>(
                name: "SampleName",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // Recording.NanoporeId is a different column from Measurement.NanoporeId further down.
            // Each needs its own AlterColumn call, and both end up required.
            migrationBuilder.AlterColumn<string>(
                name: "NanoporeId",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "InvestigationId",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // Only the Recording table's ElectrolyteName is tightened here.
            // Measurement.ElectrolyteName gets no AlterColumn and stays optional in the target
            // model below.
            migrationBuilder.AlterColumn<string>(
                name: "ElectrolyteName",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "DeviceType",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "DeviceId",
                table: "Recording",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // The four Project columns follow. LastSavedTimeUtc and LastModifiedTimeUtc hold times
            // as TEXT strings, so the NOT NULL rule is on a string. The empty-string default is
            // not itself a time value.
            migrationBuilder.AlterColumn<string>(
                name: "ProjectName",
                table: "Project",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "LastSavedTimeUtc",
                table: "Project",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "LastModifiedTimeUtc",
                table: "Project",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Author",
                table: "Project",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // MeasurementSubset rows depend on a CalibratedMeasurement through a required
            // cascading key (see the relationships near the end), so this column is rebuilt only
            // for subsets that still have a parent.
            migrationBuilder.AlterColumn<string>(
                name: "MeasurementSubsetName",
                table: "MeasurementSubset",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // Three Measurement columns change here. None of them takes part in the DELETE below,
            // whose filter reads only RecordingType and Id.
            migrationBuilder.AlterColumn<string>(
                name: "NanoporeId",
                table: "Measurement",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasurementName",
                table: "Measurement",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "DeviceType",
                table: "Measurement",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // Colour lives in the GraphConfig table, which the ProjectItemGraphConfig entity maps
            // to in the target model.
            migrationBuilder.AlterColumn<string>(
                name: "Colour",
                table: "GraphConfig",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // This is the last column tightened. Across these sixteen calls, every string property
            // marked IsRequired in the target model has been covered, so the schema and the model
            // agree on nullability after Up.
            migrationBuilder.AlterColumn<string>(
                name: "Name",
                table: "CalibratedMeasurement",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // Deletes Measurement rows that have RecordingType 1 and no entry in the junction
            // table. For example, measurement 5 with type 1 and a junction row (5, 9) is kept;
            // measurement 6 with type 1 and no junction row is deleted; a type 0 row is kept
            // whatever its links. MeasurementId is part of the junction's primary key and cannot
            // be NULL, so NOT IN acts as a plain exclusion (a NULL in the subquery would make it
            // match nothing). The model declares cascading keys from MeasurementRecording and
            // GraphConfig to Measurement, so where SQLite enforces foreign keys, those dependent
            // rows go too.
            migrationBuilder.Sql(
                @"
                DELETE FROM Measurement
                WHERE  RecordingType = 1
                AND    Id NOT IN (
                           SELECT MeasurementId
                           FROM   MeasurementCalibratedMeasurement
                       );");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any attempt to migrate the database back to an earlier migration stops here. Neither
            // the column changes nor the deleted rows are undone, and the history entry for this
            // migration stays in place.
            throw new NotSupportedException("Migration v2.6.0 cannot be reversed because deleted measurement data is not recoverable.");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // BuildTargetModel rebuilds the full model by entity-type name strings, not CLR types.
            // It stays a fixed record of the schema after this migration even if the entity
            // classes change later. The ProductVersion annotation records the EF Core version that
            // produced the model.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.8");

            // The first pass declares each entity's columns, key, indexes and table name.
            // Relationships are added in a second pass once every entity type exists, and
            // navigations in a third.
            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurement", b =>
                {
                    // Keys here are ulong, while Measurement and Recording use long keys. Every
                    // foreign key uses the same CLR type as the key it points at. For example, the
                    // junction's MeasurementId is long and its CalibratedMeasurementId is ulong.
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CalibrationType")
                        .HasColumnType("INTEGER");

                    // FilterId is nullable, so a calibrated measurement may have no filter. The
                    // relationship set up later is optional for that reason.
                    b.Property<ulong?>("FilterId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // EF indexes each foreign-key column whose relationship is declared later,
                    // which speeds the joins and cascading deletes that go through it.
                    b.HasIndex("FilterId");

                    b.ToTable("CalibratedMeasurement");
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurementFilter", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("CalibratedMeasurementFilter");
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurementFilterClause", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Points each clause at its filter. Later, it becomes a required cascading
                    // relationship, so removing a filter removes its clauses.
                    b.Property<ulong>("CalibratedMeasurementFilterId")
                        .HasColumnType("INTEGER");

                    // The clause shape is a predicate property, a predicate operation (both stored
                    // as INTEGER) and a REAL operand. It repeats in MeasurementSubsetClause and
                    // RecordingFilterClause; only the parent key column differs.
                    b.Property<double>("NumericOperand")
                        .HasColumnType("REAL");

                    b.Property<int>("PredicateOperation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PredicateProperty")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("CalibratedMeasurementFilterId");

                    b.ToTable("CalibratedMeasurementFilterClause");
                });

            // Measurement has a long key, matching Recording. The junction tables and GraphConfig
            // refer to it with long columns.
            modelBuilder.Entity("WellaRia.Entities.Measurements.Measurement", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double?>("CalibrationParticleZetaMean_mV")
                        .HasColumnType("REAL");

                    b.Property<int>("CalibrationType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<double>("DilutionFactor")
                        .HasColumnType("REAL");

                    // Unlike most strings in this entity, ElectrolyteName carries no IsRequired,
                    // so the column may hold NULL.
                    b.Property<string>("ElectrolyteName")
                        .HasColumnType("TEXT");

                    b.Property<int>("ElectrolyteType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MeasurementName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("NanoporeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<double?>("NanoporeZeta_mV")
                        .HasColumnType("REAL");

                    b.Property<double?>("RawConcentration_pPerMl")
                        .HasColumnType("REAL");

                    // The raw DELETE in Up compares this INTEGER column against the literal 1.
                    b.Property<int>("RecordingType")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("SampleFrequency_Hz")
                        .HasColumnType("INTEGER");

                    b.Property<float>("Stretch_mm")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.ToTable("Measurement");
                });

            // Each subset belongs to one CalibratedMeasurement through CalibratedMeasurementId.
            // Its clauses hang off it through MeasurementSubsetId.
            modelBuilder.Entity("WellaRia.Entities.Measurements.MeasurementSubset", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MeasurementSubsetName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CalibratedMeasurementId");

                    b.ToTable("MeasurementSubset");
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.MeasurementSubsetClause", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("MeasurementSubsetId")
                        .HasColumnType("INTEGER");

                    b.Property<double>("NumericOperand")
                        .HasColumnType("REAL");

                    b.Property<int>("PredicateOperation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PredicateProperty")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("MeasurementSubsetId");

                    b.ToTable("MeasurementSubsetClause");
                });

            // A particle has two required parents, a Blockade and a CalibratedMeasurement.
            // Deleting either one cascades to the particle.
            modelBuilder.Entity("WellaRia.Entities.Measurements.Particle", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("BlockadeId")
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<double?>("Charge_mV")
                        .HasColumnType("REAL");

                    b.Property<double>("Diameter_nM")
                        .HasColumnType("REAL");

                    b.Property<double>("Volume_nMCubed")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.HasIndex("BlockadeId");

                    b.HasIndex("CalibratedMeasurementId");

                    b.ToTable("Particle");
                });

            // Project's two time properties are strings, not DateTime. Compare
            // Recording.RecordingTimestamp, which is a DateTime stored as TEXT by the SQLite
            // provider.
            modelBuilder.Entity("WellaRia.Entities.Projects.Project", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Author")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("LastModifiedTimeUtc")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("LastSavedTimeUtc")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("ProjectName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Project");
                });

            // Start and end indexes are unsigned 64-bit values mapped to SQLite INTEGER. Each
            // blockade belongs to one recording through RecordingId.
            modelBuilder.Entity("WellaRia.Entities.Recordings.Blockade", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double>("AverageNoiseSignal")
                        .HasColumnType("REAL");

                    b.Property<double>("BaselineSignal")
                        .HasColumnType("REAL");

                    b.Property<ulong>("BlockadeEndIndex")
                        .HasColumnType("INTEGER");

                    b.Property<double>("BlockadeMagnitude")
                        .HasColumnType("REAL");

                    b.Property<ulong>("BlockadeStartIndex")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("RecordingId");

                    b.ToTable("Blockade");
                });

            // The three timing values are nullable, so an item can exist with only its
            // BlockadeMagnitudeProportion set. Items cascade away with their Blockade.
            modelBuilder.Entity("WellaRia.Entities.Recordings.FullWidthNthMaximumItem", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("BlockadeId")
                        .HasColumnType("INTEGER");

                    b.Property<double>("BlockadeMagnitudeProportion")
                        .HasColumnType("REAL");

                    b.Property<double?>("Duration_Seconds")
                        .HasColumnType("REAL");

                    b.Property<double?>("StartTime_Seconds")
                        .HasColumnType("REAL");

                    b.Property<double?>("TrailingDuration_Seconds")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.HasIndex("BlockadeId");

                    b.ToTable("FullWidthNthMaximumItem");
                });

            // Every string in Recording is IsRequired, matching the six Recording columns altered
            // in Up. ProjectId ties each recording to one Project.
            modelBuilder.Entity("WellaRia.Entities.Recordings.Recording", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double?>("AverageSignal_nA")
                        .HasColumnType("REAL");

                    b.Property<double>("CalibrationParticleDiameter_nm")
                        .HasColumnType("REAL");

                    b.Property<double>("CalibrationRawConcentration_pPerMl")
                        .HasColumnType("REAL");

                    b.Property<string>("DeviceId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<double>("DilutionFactor")
                        .HasColumnType("REAL");

                    b.Property<string>("ElectrolyteName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("ElectrolyteType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("InvestigationId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("NanoporeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<ulong>("ProjectId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RecordingBias")
                        .HasColumnType("INTEGER");

                    b.Property<double?>("RecordingDuration_Seconds")
                        .HasColumnType("REAL");

                    b.Property<int>("RecordingPressure")
                        .HasColumnType("INTEGER");

                    b.Property<float>("RecordingStretch")
                        .HasColumnType("REAL");

                    b.Property<DateTime?>("RecordingTimestamp")
                        .HasColumnType("TEXT");

                    b.Property<int>("RecordingType")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("SampleFrequency_Hz")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SampleName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ProjectId");

                    b.ToTable("Recording");
                });

            // RecordingFilter has a uint key. Its unique index on RecordingId allows at most one
            // filter per recording, which backs the one-to-one Filter navigation declared later.
            modelBuilder.Entity("WellaRia.Entities.Recordings.RecordingFilter", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("RecordingId")
                        .IsUnique();

                    b.ToTable("RecordingFilter");
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.RecordingFilterClause", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double>("NumericOperand")
                        .HasColumnType("REAL");

                    b.Property<int>("PredicateOperation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PredicateProperty")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("RecordingFilterId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("RecordingFilterId");

                    b.ToTable("RecordingFilterClause");
                });

            // A junction row links one Measurement to one CalibratedMeasurement. The composite
            // primary key blocks duplicate pairs and already serves lookups by MeasurementId, its
            // leading column. For that reason only CalibratedMeasurementId gets its own index, and
            // the subquery in Up reads MeasurementId from this table.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.JunctionTables.MeasurementCalibratedMeasurement", b =>
                {
                    b.Property<long>("MeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.HasKey("MeasurementId", "CalibratedMeasurementId");

                    b.HasIndex("CalibratedMeasurementId");

                    b.ToTable("MeasurementCalibratedMeasurement");
                });

            // Links measurements to recordings many-to-many. The composite key stops the same pair
            // from being stored twice.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.JunctionTables.MeasurementRecording", b =>
                {
                    b.Property<long>("MeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("MeasurementId", "RecordingId");

                    b.HasIndex("RecordingId");

                    b.ToTable("MeasurementRecording");
                });

            // GraphConfig has four optional foreign keys, each with a unique index. Each
            // measurement, calibrated measurement, subset or recording can therefore own at most
            // one config. SQLite treats NULLs as distinct in unique indexes, so many configs can
            // leave the same key empty.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong?>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Colour")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("MarkerEnum")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("MeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<ulong?>("MeasurementSubsetId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("CalibratedMeasurementId")
                        .IsUnique();

                    b.HasIndex("MeasurementId")
                        .IsUnique();

                    b.HasIndex("MeasurementSubsetId")
                        .IsUnique();

                    b.HasIndex("RecordingId")
                        .IsUnique();

                    b.ToTable("GraphConfig");
                });

            // Second pass: relationships. The FilterId link has no OnDelete, so EF's default for
            // an optional relationship applies. Because it is WithMany, one filter can serve
            // several calibrated measurements.
            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurement", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurementFilter", "Filter")
                        .WithMany()
                        .HasForeignKey("FilterId");

                    b.Navigation("Filter");
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurementFilterClause", b =>
                {
                    // The collection navigation is named after a field,
                    // _calibratedMeasurementFilterClauses, so EF reaches the clauses through that
                    // member.
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurementFilter", null)
                        .WithMany("_calibratedMeasurementFilterClauses")
                        .HasForeignKey("CalibratedMeasurementFilterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Subsets have no navigation back on CalibratedMeasurement, but the cascade still
            // removes them when their calibrated measurement is deleted.
            modelBuilder.Entity("WellaRia.Entities.Measurements.MeasurementSubset", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurement", null)
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.MeasurementSubsetClause", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.MeasurementSubset", null)
                        .WithMany("_measurementSubsetClauses")
                        .HasForeignKey("MeasurementSubsetId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.Particle", b =>
                {
                    b.HasOne("WellaRia.Entities.Recordings.Blockade", null)
                        .WithMany()
                        .HasForeignKey("BlockadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Unlike the Blockade link above it, this relationship has a navigation on
                    // Particle, named after the field _calibratedMeasurement.
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurement", "_calibratedMeasurement")
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("_calibratedMeasurement");
                });

            // These required cascades form a chain. Deleting a Project removes its recordings (see
            // the Recording block below), each recording's blockades, and then each blockade's
            // particles and FullWidthNthMaximumItem rows.
            modelBuilder.Entity("WellaRia.Entities.Recordings.Blockade", b =>
                {
                    b.HasOne("WellaRia.Entities.Recordings.Recording", null)
                        .WithMany()
                        .HasForeignKey("RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.FullWidthNthMaximumItem", b =>
                {
                    b.HasOne("WellaRia.Entities.Recordings.Blockade", null)
                        .WithMany("Durations")
                        .HasForeignKey("BlockadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.Recording", b =>
                {
                    b.HasOne("WellaRia.Entities.Projects.Project", null)
                        .WithMany()
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // For a one-to-one relationship EF cannot infer which side holds the key, so
            // HasForeignKey names RecordingFilter as the dependent that carries RecordingId.
            modelBuilder.Entity("WellaRia.Entities.Recordings.RecordingFilter", b =>
                {
                    b.HasOne("WellaRia.Entities.Recordings.Recording", null)
                        .WithOne("Filter")
                        .HasForeignKey("WellaRia.Entities.Recordings.RecordingFilter", "RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.RecordingFilterClause", b =>
                {
                    b.HasOne("WellaRia.Entities.Recordings.RecordingFilter", null)
                        .WithMany("_clauses")
                        .HasForeignKey("RecordingFilterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Both sides cascade. Deleting either a Measurement or a CalibratedMeasurement removes
            // the junction rows that mention it, which can turn a type 1 measurement into one the
            // DELETE in Up would match.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.JunctionTables.MeasurementCalibratedMeasurement", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurement", null)
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("WellaRia.Entities.Measurements.Measurement", null)
                        .WithMany()
                        .HasForeignKey("MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Both keys are required and cascade, so a measurement-recording link disappears when
            // either end is deleted.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.JunctionTables.MeasurementRecording", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.Measurement", null)
                        .WithMany()
                        .HasForeignKey("MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("WellaRia.Entities.Recordings.Recording", null)
                        .WithMany()
                        .HasForeignKey("RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // These four one-to-one links are optional (no IsRequired) but still cascade. Deleting
            // the owning entity removes its GraphConfig row rather than clearing the key.
            modelBuilder.Entity("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", b =>
                {
                    b.HasOne("WellaRia.Entities.Measurements.CalibratedMeasurement", null)
                        .WithOne()
                        .HasForeignKey("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", "CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("WellaRia.Entities.Measurements.Measurement", null)
                        .WithOne()
                        .HasForeignKey("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", "MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("WellaRia.Entities.Measurements.MeasurementSubset", null)
                        .WithOne()
                        .HasForeignKey("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", "MeasurementSubsetId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("WellaRia.Entities.Recordings.Recording", null)
                        .WithOne()
                        .HasForeignKey("IdsInfrastructure.DataStructures.Widgets.ProjectItemGraphConfig", "RecordingId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Third pass: navigations. It names the collection and reference members that EF
            // populates for the relationships declared above.
            modelBuilder.Entity("WellaRia.Entities.Measurements.CalibratedMeasurementFilter", b =>
                {
                    b.Navigation("_calibratedMeasurementFilterClauses");
                });

            modelBuilder.Entity("WellaRia.Entities.Measurements.MeasurementSubset", b =>
                {
                    b.Navigation("_measurementSubsetClauses");
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.Blockade", b =>
                {
                    b.Navigation("Durations");
                });

            modelBuilder.Entity("WellaRia.Entities.Recordings.Recording", b =>
                {
                    b.Navigation("Filter");
                });

            // The _clauses field carries a RecordingFilter's clause collection, matching the
            // WithMany("_clauses") relationship above.
            modelBuilder.Entity("WellaRia.Entities.Recordings.RecordingFilter", b =>
                {
                    b.Navigation("_clauses");
                });
#pragma warning restore 612, 618
        }
    }
}
