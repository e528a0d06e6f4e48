namespace ElbeRix.Portal.PortletPlugin.GenericTree.Migrations
{
    using System;
    using Interfaces;

    public class GenericTreeMigration6603To6604 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public GenericTreeMigration6603To6604(IExecuteRawSqlService executeRawSqlService)
        {
            // Construction fails at once if no SQL service is supplied.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public Version MigrationVersion => new Version(6, 6, 0, 4);

        public void Execute()
        {
            // The deletes match CommandType 0 only, so the CommandType 1 rows written by Install
            // are left in place.
            executeRawSqlService.Execute($"delete from [Command] WHERE Code = 'onRowSelected' AND CommandType = 0 AND PluginId = (select Id from [Plugin] where [Code] = 'GenericTree' )", false);
            executeRawSqlService.Execute($"delete from [Command] WHERE Code = 'onGenericTreeNodeSelected' AND CommandType = 0 AND PluginId = (select Id from [Plugin] where [Code] = 'GenericTree' )", false);
            executeRawSqlService.Execute($"delete from [Command] WHERE Code = 'onRefresh' AND CommandType = 0 AND PluginId = (select Id from [Plugin] where [Code] = 'GenericTree' )", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'GenericTree' ))", false);
            executeRawSqlService.Execute($@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'GenericTree' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'GenericTree' ))", false);
        }
    }
}
