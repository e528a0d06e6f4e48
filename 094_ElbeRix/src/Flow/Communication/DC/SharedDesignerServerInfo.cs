using System.Collections.Generic;

using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedDesignerServerInfo
    {
        /// <summary>
        /// The lists are kept as given, and the setters are private, so only this constructor can
        /// fill them.
        /// </summary>
        public SharedDesignerServerInfo(List<SharedDesignerConnector> connectors, List<SharedConnectorSpecies> species, List<SharedRoleTree> roleTrees, List<SharedEventConfiguration> eventConfigurations)
        {
            Connectors = connectors;
            Species = species;
            RoleTrees = roleTrees;
            EventConfigurations = eventConfigurations;
        }

        /// <summary>
        /// Returns all configured connectors. Every connector contains in contructor defined configuration.
        /// </summary>
        public List<SharedDesignerConnector> Connectors {get; private set;}

        public List<SharedConnectorSpecies> Species { get; private set; }

        /// <summary>
        /// If client (designer) needs to know server configured role tree it will get it in this list.
        /// </summary>
        public List<SharedRoleTree> RoleTrees { get; private set; }
        
        /// <summary>
        /// If client (designer) needs to know server configured event configurations it will get it in this list.
        /// </summary>
        public List<SharedEventConfiguration> EventConfigurations { get; private set; }
    }
}
