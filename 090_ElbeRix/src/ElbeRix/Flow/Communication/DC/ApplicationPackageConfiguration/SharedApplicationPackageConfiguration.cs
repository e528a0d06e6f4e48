/*
 * Holds the full configuration of an application package: identity, folder, title, lock flag,
 * connector mappings, custom properties, role groups, portal state and tabs, and metadata. The
 * constructor creates the four lists empty and a SharedApplicationPackageMetaData with an empty
 * dictionary, so they can be filled straight away, while Title and PortaleState stay null until
 * assigned.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageConfiguration
    {
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public bool Locked { get; set; }
        public List<SharedApplicationPackageConnector> ConnectorConfigurations { get; set; }
        public List<SharedCustomProperty> Properties { get; set; }
        public List<SharedRoleTree> RoleGroups { get; set; }
        public SharedApplicationPackagePortalState PortaleState { get; set; }
        public List<TabBaseViewModel> PortalTabs { get; set; }

        public SharedApplicationPackageMetaData MetaData { get; set; }

        public SharedApplicationPackageConfiguration()
        {
            ConnectorConfigurations = new List<SharedApplicationPackageConnector>();
            Properties = new List<SharedCustomProperty>();
            RoleGroups = new List<SharedRoleTree>();
            MetaData = new SharedApplicationPackageMetaData();
            PortalTabs = new List<TabBaseViewModel>();
        }
    }
}
