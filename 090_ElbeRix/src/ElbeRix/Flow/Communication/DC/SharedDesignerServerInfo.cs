/*
 * Bundles connectors, species, role trees and event configurations into one object whose lists are
 * set once by the constructor.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{

    public class SharedDesignerServerInfo
    {
	    /// <summary>
	    /// Keeps the given list references as passed, and null arguments stay null; the private
	    /// setters stop reassignment but not changes to the lists' contents.
	    /// </summary>
	    public SharedDesignerServerInfo(List<SharedDesignerConnector> connectors, List<SharedConnectorSpecies> species, List<SharedRoleTree> roleTrees, List<SharedEventConfiguration> eventConfigurations)
	    {
		    Connectors = connectors;
		    Species = species;
		    RoleTrees = roleTrees;
		    EventConfigurations = eventConfigurations;
	    }

	    public List<SharedDesignerConnector> Connectors { get; private set; }
	    public List<SharedConnectorSpecies> Species { get; private set; }
	    public List<SharedRoleTree> RoleTrees { get; private set; }
	    public List<SharedEventConfiguration> EventConfigurations { get; private set; }
    }
}
