/*
 * Gives each flow server object that has neither a process id template nor an application short
 * name the default short name from its metadata. All loaded objects are then written back in one
 * UpdateServerObjects call, whether they changed or not.
 */
using System;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Server.DC;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class DefaultApplicationShortNameMigration : IMigration
    {
        public void ExecuteMigration(IServerDataSource dataSource)
        {
            var flowObjects = dataSource.FlowServerObjectSource.GetFlowServerObjects(true);
            foreach (ServerFlowObject flowObject in flowObjects)
            {
                // Objects with a process id template are left alone even when they have no short
                // name.
                if (string.IsNullOrEmpty(flowObject.Metadata.GetProcessIdTemplateOrNull()) &&
                    string.IsNullOrEmpty(flowObject.Metadata.GetApplicationShortNameOrNull()))
                {
                    flowObject.Metadata.SetApplicationShortName(flowObject.Metadata.GetDefaultApplicationShortName());
                }
            }

            dataSource.FlowServerObjectSource.UpdateServerObjects(flowObjects);
        }

        public Guid MigrationIdentifier { get; } = new Guid("3B325B12-2CF8-41BF-9565-CF63799818AC");

        public string Name { get; } = "Default application short name";
    }
}
