/*
 * Calls ReplaceColorWithColorIndex on the metadata of each flow server object. All loaded objects
 * are then written back in one UpdateServerObjects call.
 */
using System;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Server.DC;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class InitialBackgroundColorIndexMigration : IMigration
    {
        public void ExecuteMigration(IServerDataSource dataSource)
        {
            var flowObjects = dataSource.FlowServerObjectSource.GetFlowServerObjects(true);
            foreach (ServerFlowObject flowObject in flowObjects)
            {
                // The null-conditional skips null entries, since the whole chain short-circuits
                // before Metadata is read.
                flowObject?.Metadata.ReplaceColorWithColorIndex();
            }

            dataSource.FlowServerObjectSource.UpdateServerObjects(flowObjects);
        }

        public Guid MigrationIdentifier { get; } = new Guid("7BAA861D-96F5-4F67-B10C-08A86986C867");

        public string Name { get; } = "Initial background color index";
    }
}
