using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.Migrations
{
    public class ExternalCallMigration6100To6203 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        public ExternalCallMigration6100To6203(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion
        {
            get { return new Version("6.2.0.3"); }
        }

        public void Execute()
        {
            executeRawSqlService.Execute(@"DELETE from Plugin WHERE Code = 'ExternalCall' ", false);
            // Code and description are the same values that ExternalCallPluginPackage reports.
            executeRawSqlService.Execute(@"INSERT [dbo].[Plugin] ([Code], [Description]) VALUES (N'ExternalCall', N'External Call')", false);
        }
    }
}
