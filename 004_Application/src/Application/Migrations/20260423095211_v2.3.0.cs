/*
 * Adds four nullable columns, three to Recording and one to Measurement, and drops the SampleBatch
 * table from the local database schema. Up holds the schema changes. Down refuses to run, so a
 * database cannot be moved back past this migration. BuildTargetModel describes the entity model
 * this migration leads to: first each entity's columns, keys and indexes, then its relationships,
 * then its navigations. EF Core reads that description through the migration's target model rather
 * than through the live DbContext.
 */
using System;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Application.Migrations
{
    /// <summary>
    /// Binds the migration to LocalIdsDbContext, so it only runs against that context's database.
    /// The id string orders it among the context's other migrations by its timestamp prefix.
    /// </summary>
    [DbContext(typeof(LocalIdsDbContext))]
    [Migration("20260423095211_v2.3.0")]
    public class v230 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows already in Recording get NULL and no default value
            // is needed. A DateTime is kept in a TEXT column, so the timestamp is stored as text
            // rather than as a number.
            migrationBuilder.AddColumn<DateTime>(
                name: "RecordingTimestamp",
                table: "Recording",
                type: "TEXT",
                nullable: true);

            // Nullable like the other added columns, so older recordings read back with no average
            // signal until something writes one.
            migrationBuilder.AddColumn<double>(
                name: "AverageSignal_nA",
                table: "Recording",
                type: "REAL",
                nullable: true);

            // REAL maps to double here. An existing row has NULL until a duration is written, so
            // code reading it must handle the missing value.
            migrationBuilder.AddColumn<double>(
                name: "RecordingDuration_Seconds",
                table: "Recording",
                type: "REAL",
                nullable: true);

            // Unlike the Recording columns, this one goes on Measurement. Existing measurements
            // get a NULL electrolyte name.
            migrationBuilder.AddColumn<string>(
                name: "ElectrolyteName",
                table: "Measurement",
                type: "TEXT",
                nullable: true);

            // Dropping the table deletes every SampleBatch row with it. Nothing in Up copies those
            // rows anywhere first, which is why Down cannot rebuild them.
            migrationBuilder.DropTable(
                name: "SampleBatch");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any attempt to revert through this migration, such as updating the database to an
            // earlier migration, stops here with this exception. Because it is thrown before any
            // operation is built, no schema change is applied on the way down.
            throw new NotSupportedException(
                "Migration v2.3.0 cannot be reversed because it drops the SampleBatch table and the " +
                "data is not recoverable.");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core product version the model was built against, as metadata on the
            // target model.
            modelBuilder.HasAnnotation("ProductVersion", "8.0.8");

            // Every Entity call below that uses the same type name adds to the same entity type.
            // The relationship and navigation blocks further down therefore extend this definition
            // and do not replace it.
            modelBuilder.Entity("Common.DataStructures.Recordings.Blockade", b =>
                {
                    // The key is generated by the database on insert, so new Blockade rows should
                    // leave Id unset.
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

                    // A long, matching the long key of Recording, which this column references in
                    // the relationship section below.
                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Indexes the foreign key so that finding, or cascade-deleting, the blockades
                    // of one recording does not scan the whole table.
                    b.HasIndex("RecordingId");

                    b.ToTable("Blockade");
                });

            // Join table linking measurements to calibrated measurements, with no key column of
            // its own.
            modelBuilder.Entity("Domain.DataStructures.DbContexts.JoinEntities.MeasurementCalibratedMeasurement", b =>
                {
                    b.Property<long>("MeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    // The composite key makes each pair unique. For example, the pair
                    // (MeasurementId 3, CalibratedMeasurementId 7) can exist once, and a second
                    // insert of it violates the key.
                    b.HasKey("MeasurementId", "CalibratedMeasurementId");

                    // Only the second key column gets its own index, because lookups by
                    // MeasurementId can already use the leading column of the composite key.
                    b.HasIndex("CalibratedMeasurementId");

                    b.ToTable("MeasurementCalibratedMeasurement");
                });

            // Same join pattern as above, here pairing measurements with recordings.
            modelBuilder.Entity("Domain.DataStructures.DbContexts.JoinEntities.MeasurementRecording", b =>
                {
                    b.Property<long>("MeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    // A recording can belong to several measurements and a measurement can hold
                    // several recordings, but each pairing is stored at most once.
                    b.HasKey("MeasurementId", "RecordingId");

                    // As with the other join table, MeasurementId is covered by the key's leading
                    // column, so only RecordingId is indexed separately.
                    b.HasIndex("RecordingId");

                    b.ToTable("MeasurementRecording");
                });

            // A display configuration that can point at any one of four item kinds. All four
            // foreign keys are nullable, so a row fills whichever ones apply.
            modelBuilder.Entity("Domain.DataStructures.Graphing.ProjectItemGraphConfig", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong?>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Colour")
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

                    // Each unique index allows a given non-null item id on at most one config row.
                    // For example, a second config with RecordingId 5 fails while another row
                    // already holds 5.
                    b.HasIndex("CalibratedMeasurementId")
                        .IsUnique();

                    b.HasIndex("MeasurementId")
                        .IsUnique();

                    b.HasIndex("MeasurementSubsetId")
                        .IsUnique();

                    b.HasIndex("RecordingId")
                        .IsUnique();

                    // The table is named GraphConfig, not after the entity class, so raw SQL must
                    // use this name.
                    b.ToTable("GraphConfig");
                });

            // Calibrated measurements optionally reference a filter through FilterId, configured
            // below.
            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurement", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CalibrationType")
                        .HasColumnType("INTEGER");

                    // Nullable, so a calibrated measurement can exist with no filter at all.
                    b.Property<ulong?>("FilterId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("FilterId");

                    b.ToTable("CalibratedMeasurement");
                });

            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurementFilter", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("CalibratedMeasurementFilter");
                });

            // Each clause row stores its operation and property as integers, plus one numeric
            // operand. The clause belongs to exactly one filter.
            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurementFilterClause", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Required, non-null parent reference. The cascade set in the relationship
                    // section deletes clauses together with their filter.
                    b.Property<ulong>("CalibratedMeasurementFilterId")
                        .HasColumnType("INTEGER");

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

            // The central measurement row. It is linked to recordings and calibrated measurements
            // only through the two join tables above, never through columns of its own.
            modelBuilder.Entity("Domain.DataStructures.Measurements.Measurement", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // The zeta and concentration values are nullable doubles, so a missing value
                    // is stored as NULL rather than zero.
                    b.Property<double?>("CalibrationParticleZetaMean_mV")
                        .HasColumnType("REAL");

                    b.Property<int>("CalibrationType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DeviceType")
                        .HasColumnType("TEXT");

                    b.Property<double>("DilutionFactor")
                        .HasColumnType("REAL");

                    b.Property<string>("ElectrolyteName")
                        .HasColumnType("TEXT");

                    b.Property<int>("ElectrolyteType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MeasurementName")
                        .HasColumnType("TEXT");

                    b.Property<string>("NanoporeId")
                        .HasColumnType("TEXT");

                    b.Property<double?>("NanoporeZeta_mV")
                        .HasColumnType("REAL");

                    b.Property<double?>("RawConcentration_pPerMl")
                        .HasColumnType("REAL");

                    b.Property<int>("RecordingType")
                        .HasColumnType("INTEGER");

                    // An unsigned frequency kept in an INTEGER column.
                    b.Property<uint>("SampleFrequency_Hz")
                        .HasColumnType("INTEGER");

                    // A float property in a REAL column. Values are widened when stored and
                    // narrowed back to float when read.
                    b.Property<float>("Stretch_mm")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.ToTable("Measurement");
                });

            // A named subset hanging off one calibrated measurement. Its clauses live in
            // MeasurementSubsetClause.
            modelBuilder.Entity("Domain.DataStructures.Measurements.MeasurementSubset", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MeasurementSubsetName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CalibratedMeasurementId");

                    b.ToTable("MeasurementSubset");
                });

            // Same clause shape as the filter clauses: an integer property and operation, plus a
            // numeric operand.
            modelBuilder.Entity("Domain.DataStructures.Measurements.MeasurementSubsetClause", b =>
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

            // A particle has two required parents, a blockade and a calibrated measurement.
            // Deleting either one removes the particle.
            modelBuilder.Entity("Domain.DataStructures.Measurements.Particle", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("BlockadeId")
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("CalibratedMeasurementId")
                        .HasColumnType("INTEGER");

                    // Charge is nullable, while diameter and volume are required doubles.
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

            // Project is the root of the recording tree. Its Id is referenced by
            // Recording.ProjectId.
            modelBuilder.Entity("Domain.DataStructures.Projects.Project", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Author")
                        .HasColumnType("TEXT");

                    // The timestamps are string properties, so they are stored exactly as the
                    // strings the application supplies, with no date conversion.
                    b.Property<string>("LastModifiedTimeUtc")
                        .HasColumnType("TEXT");

                    b.Property<string>("LastSavedTimeUtc")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProjectName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Project");
                });

            // Width measurements at a proportion of a blockade's magnitude, one row per
            // proportion, owned by a blockade.
            modelBuilder.Entity("Domain.DataStructures.Recordings.FullWidthNthMaximumItem", b =>
                {
                    b.Property<ulong>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<ulong>("BlockadeId")
                        .HasColumnType("INTEGER");

                    b.Property<double>("BlockadeMagnitudeProportion")
                        .HasColumnType("REAL");

                    // Duration, start time and trailing duration are nullable, so a row can record
                    // the proportion even when no timing was found.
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

            // Recording's key is a long, unlike most entities here, which use ulong. Foreign keys
            // that point at it are declared as long to match.
            modelBuilder.Entity("Domain.DataStructures.Recordings.Recording", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double>("CalibrationParticleDiameter_nm")
                        .HasColumnType("REAL");

                    b.Property<double>("CalibrationRawConcentration_pPerMl")
                        .HasColumnType("REAL");

                    b.Property<string>("DeviceId")
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceType")
                        .HasColumnType("TEXT");

                    b.Property<double>("DilutionFactor")
                        .HasColumnType("REAL");

                    b.Property<string>("ElectrolyteName")
                        .HasColumnType("TEXT");

                    b.Property<int>("ElectrolyteType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("InvestigationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("NanoporeId")
                        .HasColumnType("TEXT");

                    b.Property<ulong>("ProjectId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RecordingBias")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RecordingPressure")
                        .HasColumnType("INTEGER");

                    b.Property<float>("RecordingStretch")
                        .HasColumnType("REAL");

                    // Matches the RecordingTimestamp column that Up adds, as a nullable DateTime
                    // stored as TEXT.
                    b.Property<DateTime?>("RecordingTimestamp")
                        .HasColumnType("TEXT");

                    b.Property<int>("RecordingType")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("SampleFrequency_Hz")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SampleName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // Supports finding a project's recordings and the cascade delete from Project.
                    b.HasIndex("ProjectId");

                    b.ToTable("Recording");
                });

            // The Id is a uint, so RecordingFilterClause.RecordingFilterId is declared as uint to
            // match.
            modelBuilder.Entity("Domain.DataStructures.Recordings.RecordingFilter", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long>("RecordingId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // The unique index makes this one-to-one: each recording has at most one
                    // filter row.
                    b.HasIndex("RecordingId")
                        .IsUnique();

                    b.ToTable("RecordingFilter");
                });

            // Clauses of a recording filter, stored with the same operand, operation and property
            // shape as the other clause tables.
            modelBuilder.Entity("Domain.DataStructures.Recordings.RecordingFilterClause", b =>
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

            // Relationship section. IsRequired together with Cascade means a blockade cannot exist
            // without its recording and is deleted along with it.
            modelBuilder.Entity("Common.DataStructures.Recordings.Blockade", b =>
                {
                    b.HasOne("Domain.DataStructures.Recordings.Recording", null)
                        .WithMany()
                        .HasForeignKey("RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Both sides of the join cascade, so deleting either a measurement or a calibrated
            // measurement removes the link rows but not the other entity.
            modelBuilder.Entity("Domain.DataStructures.DbContexts.JoinEntities.MeasurementCalibratedMeasurement", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurement", null)
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Domain.DataStructures.Measurements.Measurement", null)
                        .WithMany()
                        .HasForeignKey("MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Likewise, deleting a recording or a measurement only removes the pairing rows that
            // mention it.
            modelBuilder.Entity("Domain.DataStructures.DbContexts.JoinEntities.MeasurementRecording", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.Measurement", null)
                        .WithMany()
                        .HasForeignKey("MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Domain.DataStructures.Recordings.Recording", null)
                        .WithMany()
                        .HasForeignKey("RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Four optional one-to-one links with no IsRequired, matching the nullable foreign
            // keys. Deleting the referenced item also deletes the config row that points at it.
            modelBuilder.Entity("Domain.DataStructures.Graphing.ProjectItemGraphConfig", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurement", null)
                        .WithOne()
                        .HasForeignKey("Domain.DataStructures.Graphing.ProjectItemGraphConfig", "CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Domain.DataStructures.Measurements.Measurement", null)
                        .WithOne()
                        .HasForeignKey("Domain.DataStructures.Graphing.ProjectItemGraphConfig", "MeasurementId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Domain.DataStructures.Measurements.MeasurementSubset", null)
                        .WithOne()
                        .HasForeignKey("Domain.DataStructures.Graphing.ProjectItemGraphConfig", "MeasurementSubsetId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Domain.DataStructures.Recordings.Recording", null)
                        .WithOne()
                        .HasForeignKey("Domain.DataStructures.Graphing.ProjectItemGraphConfig", "RecordingId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // An optional many-to-one exposed as the Filter navigation, so several calibrated
            // measurements can share one filter. No delete behaviour is set here.
            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurement", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurementFilter", "Filter")
                        .WithMany()
                        .HasForeignKey("FilterId");

                    b.Navigation("Filter");
                });

            // The filter's clause collection is reached through the
            // _calibratedMeasurementFilterClauses navigation, and clauses cascade with their
            // filter.
            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurementFilterClause", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurementFilter", null)
                        .WithMany("_calibratedMeasurementFilterClauses")
                        .HasForeignKey("CalibratedMeasurementFilterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Subsets are required children of a calibrated measurement and are deleted with it.
            // Their graph configs and clauses then cascade in turn.
            modelBuilder.Entity("Domain.DataStructures.Measurements.MeasurementSubset", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurement", null)
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Subset clauses are reached through _measurementSubsetClauses and deleted with their
            // subset.
            modelBuilder.Entity("Domain.DataStructures.Measurements.MeasurementSubsetClause", b =>
                {
                    b.HasOne("Domain.DataStructures.Measurements.MeasurementSubset", null)
                        .WithMany("_measurementSubsetClauses")
                        .HasForeignKey("MeasurementSubsetId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Particles cascade from their blockade, which itself cascades from its recording.
            // Deleting a recording therefore also clears the particles found in it.
            modelBuilder.Entity("Domain.DataStructures.Measurements.Particle", b =>
                {
                    b.HasOne("Common.DataStructures.Recordings.Blockade", null)
                        .WithMany()
                        .HasForeignKey("BlockadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The calibrated measurement side is exposed on Particle through the
                    // _calibratedMeasurement navigation.
                    b.HasOne("Domain.DataStructures.Measurements.CalibratedMeasurement", "_calibratedMeasurement")
                        .WithMany()
                        .HasForeignKey("CalibratedMeasurementId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("_calibratedMeasurement");
                });

            // Width items appear as the blockade's Durations collection and cascade with it.
            modelBuilder.Entity("Domain.DataStructures.Recordings.FullWidthNthMaximumItem", b =>
                {
                    b.HasOne("Common.DataStructures.Recordings.Blockade", null)
                        .WithMany("Durations")
                        .HasForeignKey("BlockadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // This is the top of the cascade chain. For example, deleting a project with 2
            // recordings of 10 blockades each, every blockade having 3 width items, removes 2
            // recordings, 20 blockades and 60 width items. It also removes the particles, filters,
            // clauses, join rows and graph configs tied to those rows.
            modelBuilder.Entity("Domain.DataStructures.Recordings.Recording", b =>
                {
                    b.HasOne("Domain.DataStructures.Projects.Project", null)
                        .WithMany()
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // A required one-to-one: the filter row needs its recording and is exposed on
            // Recording as Filter.
            modelBuilder.Entity("Domain.DataStructures.Recordings.RecordingFilter", b =>
                {
                    b.HasOne("Domain.DataStructures.Recordings.Recording", null)
                        .WithOne("Filter")
                        .HasForeignKey("Domain.DataStructures.Recordings.RecordingFilter", "RecordingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Recording filter clauses are the filter's _clauses collection and are deleted with
            // their filter.
            modelBuilder.Entity("Domain.DataStructures.Recordings.RecordingFilterClause", b =>
                {
                    b.HasOne("Domain.DataStructures.Recordings.RecordingFilter", null)
                        .WithMany("_clauses")
                        .HasForeignKey("RecordingFilterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Navigation section. It names the collections and references that the relationships
            // above expose on their principal entities.
            modelBuilder.Entity("Common.DataStructures.Recordings.Blockade", b =>
                {
                    b.Navigation("Durations");
                });

            modelBuilder.Entity("Domain.DataStructures.Measurements.CalibratedMeasurementFilter", b =>
                {
                    b.Navigation("_calibratedMeasurementFilterClauses");
                });

            modelBuilder.Entity("Domain.DataStructures.Measurements.MeasurementSubset", b =>
                {
                    b.Navigation("_measurementSubsetClauses");
                });

            // The reference end of the one-to-one with RecordingFilter, whose foreign key sits on
            // the filter row.
            modelBuilder.Entity("Domain.DataStructures.Recordings.Recording", b =>
                {
                    b.Navigation("Filter");
                });

            modelBuilder.Entity("Domain.DataStructures.Recordings.RecordingFilter", b =>
                {
                    // The clause collection side of the RecordingFilter to RecordingFilterClause
                    // relationship.
                    b.Navigation("_clauses");
                });
#pragma warning restore 612, 618
        }
    }
}
