using Microsoft.EntityFrameworkCore.Migrations;

namespace Application.Migrations
{
    public partial class init1 : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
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

            migrationBuilder.DropTable(
                name: "MeasurementFilter");

            migrationBuilder.DropTable(
                name: "MeasurementSubset");

            migrationBuilder.DropTable(
                name: "Blockade");

            migrationBuilder.DropTable(
                name: "Measurement");

            migrationBuilder.DropTable(
                name: "CalibratedMeasurement");

            migrationBuilder.DropTable(
                name: "Recording");

            migrationBuilder.DropTable(
                name: "CalibratedMeasurementFilter");

            migrationBuilder.DropTable(
                name: "Project");
        }
    }
}
