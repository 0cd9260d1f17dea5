/*
 * Adds a nullable integer DisplayOrder column to the Recording table when the migration is
 * applied, and drops it when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Application.Migrations
{
    /// <inheritdoc />
    public partial class v260_RecordingDisplayOrder : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable, existing Recording rows get NULL here, so no default value is
            // needed.
            migrationBuilder.AddColumn<int>(
                name: "DisplayOrder",
                table: "Recording",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any display order values stored in it.
            migrationBuilder.DropColumn(
                name: "DisplayOrder",
                table: "Recording");
        }
    }
}
