/*
 * Builds the first schema of a project's SQLite database as an Entity Framework Core migration: Up
 * creates six tables and Down drops the same six. Every table is keyed by a 64-bit INTEGER Id that
 * SQLite numbers itself. Date-times and GUIDs are stored as TEXT, and Severity, ChannelNumber,
 * DurationTicks and TakeStill as INTEGER. The only link between tables is the nullable category
 * reference from InspectionEvents, which sets the order of creating in Up and of dropping in Down.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace SoldeNia.WPF.Shared.Projects.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Sqlite:Autoincrement annotation gives the key SQLite's AUTOINCREMENT, so an Id
            // freed by deleting a row is never handed out again; the same holds for every table
            // below.
            migrationBuilder.CreateTable(
                name: "DataLogs",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Data = table.Column<string>(type: "TEXT", nullable: true),
                    TimestampUtc = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DataLogs", x => x.Id);
                });

            // Category, EventName and ProjectPlanItem are plain nullable text with no foreign key,
            // so a record keeps its category name whether or not an InspectionEventCategories row
            // carries it; only Severity and TimestampUtc must be set.
            migrationBuilder.CreateTable(
                name: "EventRecords",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Category = table.Column<string>(type: "TEXT", nullable: true),
                    Data = table.Column<string>(type: "TEXT", nullable: true),
                    EventName = table.Column<string>(type: "TEXT", nullable: true),
                    ProjectPlanItem = table.Column<string>(type: "TEXT", nullable: true),
                    Severity = table.Column<int>(type: "INTEGER", nullable: false),
                    TimestampUtc = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EventRecords", x => x.Id);
                });

            // Images and Videos share ChannelNumber, CreatedUtc and Path; only videos add a
            // duration and a session, and neither table gets an index besides its key.
            migrationBuilder.CreateTable(
                name: "Images",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ChannelNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    CreatedUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Path = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Images", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "InspectionEventCategories",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Icon = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InspectionEventCategories", x => x.Id);
                });

            // DurationTicks keeps a length as a plain long count, and SessionId is a required GUID
            // held as TEXT with no unique index, so many videos may carry the same session value.
            migrationBuilder.CreateTable(
                name: "Videos",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ChannelNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    CreatedUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DurationTicks = table.Column<long>(type: "INTEGER", nullable: false),
                    Path = table.Column<string>(type: "TEXT", nullable: true),
                    SessionId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Videos", x => x.Id);
                });

            // TakeStill is a bool stored as INTEGER 0 or 1, FieldsJson is free text, and
            // InspectionEventCategoryEntityId is nullable, so an event may exist with no category.
            migrationBuilder.CreateTable(
                name: "InspectionEvents",
                columns: table => new
                {
                    Id = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FieldsJson = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Severity = table.Column<int>(type: "INTEGER", nullable: false),
                    TakeStill = table.Column<bool>(type: "INTEGER", nullable: false),
                    InspectionEventCategoryEntityId = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InspectionEvents", x => x.Id);
                    // No onDelete is passed, so the constraint takes no action of its own: with
                    // SQLite foreign-key enforcement on, deleting a category that events still
                    // point at fails rather than clearing or removing those events.
                    table.ForeignKey(
                        name: "FK_InspectionEvents_InspectionEventCategories_InspectionEventCategoryEntityId",
                        column: x => x.InspectionEventCategoryEntityId,
                        principalTable: "InspectionEventCategories",
                        principalColumn: "Id");
                });

            // Indexes the foreign-key column, so finding a category's events, and the check made
            // when a category row is deleted, need not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_InspectionEvents_InspectionEventCategoryEntityId",
                table: "InspectionEvents",
                column: "InspectionEventCategoryEntityId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "DataLogs");

            migrationBuilder.DropTable(
                name: "EventRecords");

            migrationBuilder.DropTable(
                name: "Images");

            migrationBuilder.DropTable(
                name: "InspectionEvents");

            migrationBuilder.DropTable(
                name: "Videos");

            // Dropped last, after InspectionEvents, so no table still holds a foreign key to it
            // when it goes.
            migrationBuilder.DropTable(
                name: "InspectionEventCategories");
        }
    }
}
