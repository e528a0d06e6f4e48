/*
 * Converts a ConnectorTask to and from JSON as four string properties: identity, command element,
 * connector instance name and target variable name. Unlike the other converters here, it writes
 * and checks no version tag. The command element is an XElement stored as its XML text, and a
 * missing element stays null in both directions.
 */
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class ConnectorTaskTypeConverter : IJsonTypeConverter
    {
        private const string IDENTITY_NAME = "i";
        private const string COMMANDE_ELEMENT_NAME = "c";
        private const string CONNECTOR_INSTANCE_NAME_NAME = "ci";
        private const string TARGET_VARIABLE_NAME_NAME = "t";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {           
            var identity = reader.ReadStringProperty(IDENTITY_NAME);
            var commandElement = reader.ReadStringProperty(COMMANDE_ELEMENT_NAME);            
            var connectorInstanceName = reader.ReadStringProperty(CONNECTOR_INSTANCE_NAME_NAME);                        
            var targetVariableName = reader.ReadStringProperty(TARGET_VARIABLE_NAME_NAME);                                                            
            
            // XElement.Parse throws on null, so a null stored string is turned into a null element
            // instead of being parsed; ToJson writes such a null for a task with no command
            // element.
            return new ValueTask<ITypeConvertable>(new ConnectorTask(identity, commandElement != null ? XElement.Parse(commandElement) : null, connectorInstanceName, targetVariableName));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var connectorTask = (ConnectorTask) canBeParsed;

            writer.WriteStringProperty(IDENTITY_NAME, connectorTask.Identity);
            writer.WriteStringProperty(COMMANDE_ELEMENT_NAME, connectorTask.CommandElement?.ToString());
            writer.WriteStringProperty(CONNECTOR_INSTANCE_NAME_NAME, connectorTask.ConnectorInstanceName);
            writer.WriteStringProperty(TARGET_VARIABLE_NAME_NAME, connectorTask.TargetVariableName);

            return new ValueTask();
        }
    }
}
