using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Elberix.Connector.Database.Sqlite;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations
{
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [Migration("20230910072544_TrackingFormatsUniqueIndex")]
    partial class TrackingFormatsUniqueIndex
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "7.0.11");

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

                    b.Property<int>("DatabaseListenerId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DatabaseConnectorsSettingsPropertyId")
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

                    b.HasKey("Id");

                    b.HasIndex("DatabaseConnectorsSettingsPropertyId");

                    b.HasIndex("DatabaseListenerId");

                    b.ToTable("TrackingFormats");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", b =>
                {
                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", "Settings")
                        .WithOne("Listener")
                        .HasForeignKey("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", "Id");

                    b.Navigation("Settings");
                });

            modelBuilder.Entity("Elberix.Connector.Database.Sqlite.Entity.TrackingFormat", b =>
                {
                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseConnectorsSettingsProperty", "DatabaseConnectorsSettingsProperty")
                        .WithMany("TrackingFormats")
                        .HasForeignKey("DatabaseConnectorsSettingsPropertyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Elberix.Connector.Database.Sqlite.Entity.DatabaseListener", "DatabaseListener")
                        .WithMany("TrackingFormats")
                        .HasForeignKey("DatabaseListenerId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DatabaseConnectorsSettingsProperty");

                    b.Navigation("DatabaseListener");
                });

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
