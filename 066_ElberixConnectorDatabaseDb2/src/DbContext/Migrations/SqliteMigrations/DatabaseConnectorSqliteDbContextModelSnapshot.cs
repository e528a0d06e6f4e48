/*
 * Declares the SQLite context's current model to EF Core: three entity types with their columns,
 * keys, indexes and relationships. EF Core's migration tooling compares this model with the
 * context's live model to work out what a new migration must change. The first three blocks set
 * each entity's scalar properties, key and table. Later blocks configure the same entity types
 * again on the same builder to add the relationships, and then the navigations on the principal
 * side.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Elberix.Connector.Database.Sqlite;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations
{
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    partial class DatabaseConnectorSqliteDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "7.0.11");

            // Settings rows have a database-generated integer key and a required text instance id,
            // and nothing else is stored.
            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ConnectorInstanceId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("DatabaseConnectorsSettingsProperties");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ConnectorInstanceId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("ConnectorInstanceName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("ConnectorInstanceType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // SQLite has no boolean type, so the flag is stored in an INTEGER column.
                    b.Property<bool>("Disabled")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DatabaseListeners");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.TrackingFormat", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Nullable foreign key column that links a format row to a listener (see the
                    // relationship below); null means the row belongs to no listener.
                    b.Property<int?>("Id1")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FormatText")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("FormatType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Method")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Parameter")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("ParameterValue")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // Non-nullable foreign key, so every format row must name a settings row.
                    b.Property<int>("DatabaseConnectorsSettingsPropertyId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Both foreign key columns get an index, which speeds joins and the lookups
                    // made when a parent row is deleted.
                    b.HasIndex("Id1");

                    b.HasIndex("DatabaseConnectorsSettingsPropertyId");

                    b.ToTable("TrackingFormats");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", b =>
                {
                    // One-to-one relationship where the listener's own primary key Id is also the
                    // foreign key, so listener n pairs with settings row n. No delete behaviour is
                    // set here.
                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", "Settings")
                        .WithOne("Listener")
                        .HasForeignKey("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", "Id");

                    b.Navigation("Settings");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.TrackingFormat", b =>
                {
                    // No navigation on the format side (null), so these rows are reached only
                    // through the listener's TrackingFormats collection. No delete behaviour is
                    // set for this link.
                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", null)
                        .WithMany("TrackingFormats")
                        .HasForeignKey("Id1");

                    // Cascade delete: removing a settings row also removes every format row that
                    // references it.
                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", "DatabaseConnectorsSettingsProperty")
                        .WithMany("TrackingFormats")
                        .HasForeignKey("DatabaseConnectorsSettingsPropertyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DatabaseConnectorsSettingsProperty");
                });

            // Principal-side navigations: one Listener reference and one TrackingFormats
            // collection per settings row.
            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", b =>
                {
                    b.Navigation("Listener");

                    b.Navigation("TrackingFormats");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", b =>
                {
                    b.Navigation("TrackingFormats");
                });
#pragma warning restore 612, 618
        }
    }
}
