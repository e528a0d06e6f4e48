/*
 * Designer connector that also carries an application package connector; its constructor passes
 * every argument unchanged to the twelve-argument base constructor, which leaves
 * ConnectorServiceName null.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedApplicationPackageDesignerConnector : SharedDesignerConnector
    {
		public SharedApplicationPackageDesignerConnector(string name, string description, string species, string type, string assemblyName, string uiType, string uiAssemblyName, IDictionary<string, string> configuration, bool requiresAuthentication, string newConnectorName, Guid? connectorId, Guid? connectorService) : base(name, description, species, type, assemblyName, uiType, uiAssemblyName, configuration, requiresAuthentication, newConnectorName, connectorId, connectorService)
		{
		}

		/// <summary>
		/// Not set by the constructor, so it stays null until assigned after construction.
		/// </summary>
		public SharedApplicationPackageConnector ApplicationPackageConnector { get; set; }
	}
}
