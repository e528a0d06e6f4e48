/*
 * Converts a WorkflowWithConnectorTasks pair to and from JSON: a version tag, then the Workflow
 * under "w" and the ConnectorTaskCollection under "c", each handed to its own known-object
 * converter.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class WorkflowWithConnectorTasksTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string WORKFLOW_NAME = "w";
        private const string CONNECTOR_TASKS_NAME = "c";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader,
                                                          PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            
            // The workflow is read before the connector tasks, in the same order that ToJson
            // writes them.
            var workflow = await reader.ReadKnownObject<Workflow>(WORKFLOW_NAME, context);
            var connectorTasks = await reader.ReadKnownObject<ConnectorTaskCollection>(CONNECTOR_TASKS_NAME, context);
            
            return new WorkflowWithConnectorTasks(workflow, connectorTasks);
        }
        
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if any other type is passed in.
            var workflowWithConnectorTasks = (WorkflowWithConnectorTasks) canBeParsed;
            
            writer.WriteVersionTag(VERSION);
            
            await writer.WriteKnownObjectAsync(WORKFLOW_NAME, workflowWithConnectorTasks.Workflow, context);
            await writer.WriteKnownObjectAsync(CONNECTOR_TASKS_NAME, workflowWithConnectorTasks.ConnectorTasks, context);
        }
    }
}
