using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    ///     Marks a method with a custom metadata identifier, used for unsupported metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CustomMetadataAttribute : Attribute
    {
        /// <summary>
        /// The metadata string is stored unchecked. AllowMultiple is not set, so each method
        /// carries at most one.
        /// </summary>
        public CustomMetadataAttribute(string metadata)
        {
            Metadata = metadata;
        }

        /// <summary>
        ///     A custom string representing the metadata associated with the method
        /// </summary>
        public string Metadata { get; }
    }
}
