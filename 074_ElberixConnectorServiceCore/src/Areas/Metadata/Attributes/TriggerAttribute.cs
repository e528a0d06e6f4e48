using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    /// Marks a method as a trigger and holds its configuration ID and binding order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TriggerAttribute : Attribute
    {
        public int Order { get; }
        
        public Guid Id { get; }

        public Version Version { get; }

        public TriggerAttribute(string id, int order = 0, string version = null)
        {
            Order = order;
            Id = Guid.TryParse(id, out var guid) ? guid : Guid.NewGuid();
            Version = Version.Parse(version ?? "1.0.0.0");
        }
    }
}
