/*
 * Creates the first portal layout schema as a hierarchy: NavigationItem, then Section, then
 * PortletContainer, then Portlet. Each child table declares ON DELETE CASCADE on its parent key.
 * The migration also adds a table that maps role paths to navigation items and a key/value
 * PortalProperty table filled with default settings. Tables are created parent first because each
 * foreign key names a table made earlier in this method.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1547037701 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// Identifies this migration to the runner, which sorts and records by this value. It must
        /// not change once the migration has been recorded in any database.
        /// </summary>
        public int MigrationTimeStamp => 1547037701;

        public Migration1547037701(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// The statements use no IF NOT EXISTS, so running this again on a database that already
        /// has these tables fails at the first CREATE TABLE. NavigationItem.ParentId has no foreign
        /// key, so the database does not enforce the parent link.
        /// </summary>
        public void Execute()
        {
            //NavigationItem
            executeRawSqlService.Execute("CREATE TABLE NavigationItem (Id integer primary key " +
                                         "autoincrement unique, Code TEXT not null, Title TEXT not null, Description TEXT, OrderId INT, ParentId NUMERIC DEFAULT NULL);",false);

            // Each section belongs to a navigation item through NavigationItemId.
            executeRawSqlService.Execute("CREATE TABLE Section (Id integer primary key autoincrement unique, Code TEXT not null," +
                                         " Title TEXT not null, OrderId INT, NavigationItemId INT, " +
                                       "constraint FK_NavigationItem foreign key (NavigationItemId) references NavigationItem ON DELETE CASCADE);", false);

            // Containers carry grid position and size (Row, Col, SizeX, SizeY). All of these are
            // nullable, and each container points to its Section.
            executeRawSqlService.Execute("CREATE TABLE PortletContainer (Id integer primary key autoincrement " +
                                         "unique, SizeX NUMERIC DEFAULT NULL, SizeY NUMERIC DEFAULT NULL, Row NUMERIC DEFAULT NULL, Col NUMERIC DEFAULT NULL, OrderId INT," +
                                         " SectionId INT, constraint FK_Section foreign key (SectionId) references Section ON DELETE CASCADE);", false);

            // InternalName starts out unique and not null here. Migration 1553783777 later
            // rebuilds the table without that column.
            executeRawSqlService.Execute("CREATE TABLE Portlet (Id integer primary key autoincrement unique, Code TEXT not null, Title TEXT not null," +
                                         " InternalName TEXT unique not null, HeaderColor TEXT, HeaderTextColor TEXT, PortletType TEXT not null, OrderId INT, PortletContainerId INT," +
                                         " Configuration TEXT DEFAULT NULL, constraint FK_PortletContainer foreign key (PortletContainerId) references PortletContainer ON DELETE CASCADE);", false);

            // Links role paths to navigation items, and the links are removed along with their
            // item.
            executeRawSqlService.Execute("CREATE TABLE FlowRoleToNavigationItem (Id integer primary key autoincrement unique, NavigationItemId INT, " +
                                         "RolePath TEXT, constraint FK_FlowRoleNavigationItem foreign key (NavigationItemId) references NavigationItem ON DELETE CASCADE);", false);

            // PropertyKey has no unique constraint, so inserting the same key again would create a
            // second row rather than replace the first.
            executeRawSqlService.Execute("CREATE TABLE PortalProperty (Id  integer primary key autoincrement unique, PropertyKey TEXT not null, PropertyValue TEXT not null );", false);
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) VALUES ('NavigationPanelMode', 'Horizontal')", false);
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) VALUES ('LevelsInTopNavigation', '2')", false);
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) VALUES ('Text', 'Please change portal title')", false);
            // The Code value is a newly generated GUID, so every database that runs this migration
            // gets a different Code.
            executeRawSqlService.Execute($"INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) VALUES ('Code', '{Guid.NewGuid().ToString()}')", false);
        }
    }
}
