using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Serializable class designated for data transport between designer server and designer client.
    /// 
    /// <para>Contais informations about particular connector used by designer as start modules.
    /// This information is used by designer to instatiate connector as server side component or
    /// provide visual interface for connector configuration as user side component.
    /// </para>
    /// <para>
    /// It contains meta informations about connector, like connector name, connector description,
    /// client application type, client application assembly, connector type, connector assembly name.
    /// Names are used by designer to instantiate connector as server component. Descriptions are used
    /// by designer, to evaluate connector role in event processing chain.
    /// </para>
    /// <para>
    /// Besides meta informations, this class contains connector configuration in form of name/value
    /// dictionary. In nutshell, this dictionary contais saved configuration for configurable connectors
    /// and default configuration for third party connectors, which don't support configuration from
    /// designer environment.
    /// </para>
    /// </summary>    
    public class SharedDesignerConnector
    {
        /// <summary>
        /// The constructor stores every argument as given, with no null or empty checks, and keeps
        /// the configuration dictionary by reference, so later changes by the caller show through
        /// this object.
        /// </summary>
        public SharedDesignerConnector(string name, string description, string species, string type, string assemblyName, string uiType, string uiAssemblyName, IDictionary<string, string> configuration, string newConnectorName)
        {
            Name = name; Description = description; Type = type; AssemblyName = assemblyName; UiType = uiType; UiAssemblyName = uiAssemblyName;
            Species = species;
            Configuration = configuration;
            NewConnectorName = newConnectorName;
        }

        /// <summary>
        /// Gets the name of the connector. Designer is using this as connector key.
        /// </summary>
        public string Name { get; set;}

        /// <summary>
        /// Gets the user friendly description of the connector.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Species has no documentation here; SharedDesignerServerInfo carries a matching list of
        /// SharedConnectorSpecies, so keep the two consistent when renaming either.
        /// </summary>
        public string Species { get; set; }

        /// <summary>
        /// Gets the type name needed for reflection, to instantiate AssemblyQualifiedName.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets the assembly name of connector type.
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// Gets the ui type of the connector. Used by designer to create visual interface 
        /// for connector with user defined configuration. Used to retrieve the startup page.
        /// Designer also supports startup wizards. If the connector doesn't have a ui startup module it still can have a startup wizard.
        /// </summary>
        public string UiType { get; set; }

        /// <summary>
        /// Gets the assembly name of the ui type.
        /// </summary>
        public string UiAssemblyName { get; set; }

        /// <summary>
        /// Contains connector configurated properties.
        /// </summary>
        public IDictionary<string, string> Configuration { get; set; }

        /// <summary>
        /// To be able to create new connector instance, by calling designer api, we don't need
        /// all configuration parameters default values. We need to pass only mandatory one.
        /// When Configuration property contains workflow specific configuration, this name
        /// is null or empty and Name property is used to name the new connector instance.
        /// </summary>
        public string NewConnectorName { get; set; }

        /// <summary>
        /// Returns Name unchanged, so the result is null when the connector was built without a
        /// name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
