/*
 * Describes a connector offered to the designer: name, assembly and UI type names, configuration,
 * service link and whether it needs authentication. The parameterless constructor leaves
 * everything unset, the twelve-argument constructor chains to the thirteen-argument one with a
 * null service name, and ToString picks the display name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedDesignerConnector
    {
	    /// <summary>
	    /// Leaves every property at its default for callers that fill them through setters.
	    /// </summary>
	    public SharedDesignerConnector()
	    {
		    
	    }

        /// <summary>
        /// Same as the full constructor with ConnectorServiceName left null.
        /// </summary>
        public SharedDesignerConnector(string name, string description, string species, string type, string assemblyName, string uiType, string uiAssemblyName, IDictionary<string, string> configuration, 
            bool requiresAuthentication, string newConnectorName, Guid? connectorId, Guid? connectorService) 
            : this(name, description, species, type, assemblyName, uiType, uiAssemblyName, configuration, requiresAuthentication, newConnectorName, connectorId, connectorService, null)
        {
        }

        /// <summary>
        /// Copies each argument into its property; Version and Tags are not parameters and stay
        /// null until set.
        /// </summary>
        public SharedDesignerConnector(string name, string description, string species, string type, string assemblyName, string uiType, string uiAssemblyName, IDictionary<string, string> configuration, 
            bool requiresAuthentication, string newConnectorName, Guid? connectorId, Guid? connectorService, string connectorServiceName)
        {
	        Name = name;
            Description = description;
            Type = type;
            AssemblyName = assemblyName;
            UiType = uiType;
            UiAssemblyName = uiAssemblyName;
            Species = species;
            // Stores the caller's dictionary reference itself, so later changes the caller makes
            // to it show here.
            Configuration = configuration;
            NewConnectorName = newConnectorName;
            ConnectorId = connectorId;
            ConnectorService = connectorService;
            ConnectorServiceName = connectorServiceName;
            RequiresAuthentication = requiresAuthentication;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Species { get; set; }

        public string Type { get; set; }

        public string AssemblyName { get; set; }

        public string UiType { get; set; }

        public string UiAssemblyName { get; set; }

        public IDictionary<string, string> Configuration { get; set; }

        public string NewConnectorName { get; set; }

        public Guid? ConnectorId { get; set; }

        public Guid? ConnectorService { get; set; }

        public string ConnectorServiceName { get; set; }

	    public string Version { get; set; }

	    public string Tags { get; set; }

	    public bool RequiresAuthentication { get; set; }

	    /// <summary>
	    /// Returns NewConnectorName unless it is null, empty or whitespace, otherwise Name; for
	    /// example NewConnectorName "  " and Name "Mail" give "Mail".
	    /// </summary>
	    public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(this.NewConnectorName))
                return this.NewConnectorName;
            else
                return this.Name;
        }
    }
}
