using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    /// Marks a class as a container and holds its configuration ID and binding order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ContainerAttribute : Attribute
    {
        public int Order { get; }

        public Guid Id { get; }
        
        public Version Version { get; }

        public ContainerAttribute(string id, int order = 0, string version = null)
        {
            Order = order;
            Id = Guid.Parse(id);
            Version = Version.Parse(version ?? "1.0.0.0");
        }
    }
}
