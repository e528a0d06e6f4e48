namespace ElbeRix.Connector
{
    using System;

    /// <summary>
    /// Can only be applied to classes, and at most once per class, since AllowMultiple keeps its
    /// default of false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [Serializable]
    public class ConnectorInfoAttribute : Attribute
    {
        /// <summary>
        /// A unique but descriptive identifier for the connector
        /// </summary>
        public string Id{ get; set; }

        /// <summary>
        /// May be used to show connector names in a readable form
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Connector version number - may also be based on the running assembly
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// A connector consists of commands, model objects etc., and is usually namespace-qualified 
        /// to publicize the available connector commands for users.
        /// </summary>
        public string Namespace { get; set; }
    }
}
