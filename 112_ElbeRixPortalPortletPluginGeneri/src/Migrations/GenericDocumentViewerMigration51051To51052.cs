/*
 * Adds an onGenericTreeNodeSelected command row for the plugin whose code is
 * GenericDocumentViewer, as a migration tagged 5.10.5.2. The command is bound to that plugin and
 * not to the Url variant.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Migrations
{
    public class GenericDocumentViewerMigration51051To51052 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;
        public GenericDocumentViewerMigration51051To51052(IExecuteRawSqlServerService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }
        public System.Version MigrationVersion => new Version(5, 10, 5, 2);

        public void Execute()
        {
            // "top 1" keeps the subquery to a single Id even if several Plugin rows share the
            // code. If none matches, PluginId is inserted as NULL.
            executeRawSqlService.Execute(
            @"INSERT [dbo].[Command] ([Code], [CommandType], [PluginId]) VALUES (N'onGenericTreeNodeSelected', 0, (select top 1 Id from [dbo].[Plugin] where [Code] = 'GenericDocumentViewer' ))",
            false);
        }
    }
}
