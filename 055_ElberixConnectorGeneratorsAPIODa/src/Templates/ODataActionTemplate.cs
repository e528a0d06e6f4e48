/*
 * Plain settable property bags that describe one operation for rendering: its method, declaring
 * type, namespace, container, return type and parameters. Each parameter is given as a type name,
 * a name and an optional flag.
 */
namespace Elberix.Connector.Generators.API.OData.Templates
{
    using System.Collections.Generic;

    public class ODataActionInitParameters
    {
        public string ConnectorConfigurationTypeName { get; set; }

        public string MethodName { get; set; }

        public string OperationIdentifier { get; set; }

        public string DeclaringType { get; set; }

        public string Namespace { get; set; }

        public string ContainerName { get; set; }
        
        public string ReturnType { get; set; }
        
        public string ReturnTypeGenericArgument { get; set; }
        
        public bool IsArrayOfPrimitiveType { get; set; }
        
        /// <summary>
        /// Starts as an empty list, so callers can add parameters without creating the list first.
        /// </summary>
        public List<OperationParameter> OperationParameters { get; set; } = new();
    }

    public class OperationParameter
    {
        public string TypeName { get; set; }

        public string Name { get; set; }

        public bool Optional { get; set; }
    }
}
