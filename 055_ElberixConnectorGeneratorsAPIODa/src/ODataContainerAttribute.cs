using System;

namespace Elberix.Connector.Generators.API.OData
{
    /// <summary>
    /// Attribute to mark a class as OData container
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ODataContainerAttribute : Attribute
    {
        readonly string containerName;

        /// <summary>
        /// A null argument leaves the generator to use the class name as the container name.
        /// </summary>
        public ODataContainerAttribute(string containerName = null)
        {
            this.containerName = containerName;
        }
    }

}
