/*
 * Rebuilds the navigation and portlet tables without the Section table, so portlet containers
 * point straight at a navigation item. Each table is recreated under a Temp name, filled from the
 * old table, and then the old tables are dropped and the Temp tables renamed back. The steps must
 * keep this order. Parents are created and filled before the tables that reference them, children
 * are dropped before their parents, and the renames come last, once the original names are free.
 * Row Ids are copied as they are, so references between rows stay valid.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1631699084 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1631699084;

        public Migration1631699084(IExecuteRawSqlService executeRawSqlService)
        {
            // A null service is not rejected here, and the field is then left null.
            if (executeRawSqlService != null)
            {
                this.executeRawSqlService = executeRawSqlService;
            }
        }

        public void Execute()
        {
            // CREATE temporary tables
            this.executeRawSqlService.Execute("CREATE TABLE NavigationItemTemp (Id integer primary key autoincrement unique, UniqueIdentifier TEXT unique not null, Title TEXT not null, Description TEXT, OrderId INT, ParentId NUMERIC DEFAULT NULL);");
            // Containers reference NavigationItemTemp and lose their SectionId column, which is
            // the schema change this migration makes.
            this.executeRawSqlService.Execute("CREATE TABLE PortletContainerTemp (Id integer primary key autoincrement unique, Title TEXT DEFAULT NULL, Type NUMERIC DEFAULT 0, SizeX NUMERIC DEFAULT NULL, SizeY NUMERIC DEFAULT NULL, Row NUMERIC DEFAULT NULL, Col NUMERIC DEFAULT NULL, OrderId INT, AutoHideHeader BIT DEFAULT 0, NavigationItemId INT, constraint FK_NavigationItem foreign key (NavigationItemId) references NavigationItemTemp ON DELETE CASCADE);");
            // Portlets keep the same columns as before, now tied to PortletContainerTemp.
            this.executeRawSqlService.Execute("CREATE TABLE PortletTemp (Id integer primary key autoincrement unique, UniqueIdentifier TEXT, Title TEXT not null, HeaderColor TEXT, HeaderTextColor TEXT, PortletType TEXT not null, OrderId INT, Size NUMERIC DEFAULT NULL, Configuration TEXT DEFAULT NULL, PortletState INT, PortletContainerId INT, constraint FK_PortletContainer foreign key (PortletContainerId) references PortletContainerTemp ON DELETE CASCADE);");
            // Role links point at NavigationItemTemp, so deleting a navigation item also removes
            // its role rows.
            this.executeRawSqlService.Execute("CREATE TABLE FlowRoleToNavigationItemTemp (Id integer primary key autoincrement unique, NavigationItemId INT, RolePath TEXT, constraint FK_FlowRoleNavigationItem foreign key (NavigationItemId) references NavigationItemTemp ON DELETE CASCADE);");

            // Populate with old data
            this.executeRawSqlService.Execute("insert into NavigationItemTemp SELECT ni.Id, ni.UniqueIdentifier, ni.Title, ni.Description, ni.OrderId, ni.ParentId from NavigationItem ni");
            // Role links are copied with their original Ids and navigation item references.
            this.executeRawSqlService.Execute("insert into FlowRoleToNavigationItemTemp SELECT Id, NavigationItemId, RolePath from FlowRoleToNavigationItem");
            // The joins through Section find each container's navigation item. For example, a
            // container with SectionId 5, where Section 5 has NavigationItemId 2, becomes a row
            // with NavigationItemId 2. Containers with no matching section or navigation item are
            // not copied.
            this.executeRawSqlService.Execute(@"insert into PortletContainerTemp select pc.Id, pc.Title, pc.Type, pc.SizeX, pc.SizeY, pc.Row, pc.Col, pc.OrderId, pc.AutoHideHeader, ni.Id as NavigationItemId from PortletContainer pc 
                    INNER JOIN Section s ON pc.SectionId = s.Id
                    INNER JOIN NavigationItem ni ON s.NavigationItemId = ni.Id");
            // Every portlet is copied with its original container Id.
            this.executeRawSqlService.Execute("insert into PortletTemp select p.Id, p.UniqueIdentifier, p.Title, p.HeaderColor, p.HeaderTextColor, p.PortletType, p.OrderId, p.Size, p.Configuration, p.PortletState, p.PortletContainerId from Portlet p");

            // Drop existing tables
            this.executeRawSqlService.Execute("DROP TABLE IF EXISTS Portlet");
            // PortletContainer is dropped after Portlet and before Section, so child tables go
            // before the tables they reference.
            this.executeRawSqlService.Execute("DROP TABLE IF EXISTS PortletContainer");
            // Section is dropped and not recreated, because containers now link straight to
            // navigation items.
            this.executeRawSqlService.Execute("DROP TABLE IF EXISTS Section");
            // NavigationItem goes only after the tables that reference it have been dropped.
            this.executeRawSqlService.Execute("DROP TABLE IF EXISTS NavigationItem");
            // The last old table is dropped, which frees every original name for the renames
            // below.
            this.executeRawSqlService.Execute("DROP TABLE IF EXISTS FlowRoleToNavigationItem");

            // Rename temp tables to original table name
            this.executeRawSqlService.Execute("ALTER TABLE PortletTemp RENAME TO Portlet");
            // Each Temp table takes back the name the repositories and later raw SQL use.
            this.executeRawSqlService.Execute("ALTER TABLE PortletContainerTemp RENAME TO PortletContainer");
            // Renaming NavigationItemTemp last among the parents leaves all copied data under its
            // final table names.
            this.executeRawSqlService.Execute("ALTER TABLE NavigationItemTemp RENAME TO NavigationItem");
            // This rename completes the rebuild; after it, none of the Temp names remain.
            this.executeRawSqlService.Execute("ALTER TABLE FlowRoleToNavigationItemTemp RENAME TO FlowRoleToNavigationItem");
        }
    }
}
