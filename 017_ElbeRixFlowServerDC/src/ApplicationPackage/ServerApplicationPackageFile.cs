using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Framework.Json.BackwordCompatibility;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    /// <summary>
    /// Export file for an application package. It bundles the package with its folders, menus,
    /// objects, object versions, connectors, properties and roles so that it can be imported
    /// elsewhere.
    /// </summary>
    public class ServerApplicationPackageFile : BcObject
    {
        public ServerApplicationPackageFile()
        {
            // Sets format version 1 for BcObject backward compatibility. Most lists start empty,
            // but VersionsOutOfApplicationPackage, PortalTabsConnectorInfos,
            // ImportConnectorsMapping, PortalTabsJson and ServerApplicationPackage stay null until
            // they are assigned, so readers must expect null for them.
            Version = 1;
            ServerFolders = new List<SharedFlowServerFolder>();
            ApplicationPackageFolder = new SharedApplicationPackageFolder();
            Menus = new List<SharedFlowMenuConfiguration>();
            FlowServerObjects = new List<ServerFlowObject>();
            FlowServerObjectsVersions = new List<SharedFlowServerObjectVersion>();
            Connectors = new List<ServerConnector>();
            Properties = new List<SharedCustomProperty>();
            Roles = new List<SharedRoleTree>();
        }

        /// <summary>
        /// Balíček aplikace
        /// </summary>
        public ServerApplicationPackage ServerApplicationPackage { get; set; }

        /// <summary>
        /// Definice serverových složek
        /// </summary>
        public List<SharedFlowServerFolder> ServerFolders { get; set; }

        /// <summary>
        /// Obsah balíčku aplikace
        /// </summary>
        public SharedApplicationPackageFolder ApplicationPackageFolder { get; set; }

        /// <summary>
        /// Menu
        /// </summary>
        public List<SharedFlowMenuConfiguration> Menus { get; set; }

        /// <summary>
        /// Objekty - verze
        /// </summary>
        public List<SharedFlowServerObjectVersion> FlowServerObjectsVersions { get; set; }

        /// <summary>
        /// Objekty
        /// </summary>
        public List<ServerFlowObject> FlowServerObjects { get; set; }

        /// <summary>
        /// Serveroví konektory
        /// </summary>
        public List<ServerConnector> Connectors { get; set; }

        /// <summary>
        /// Uživatelské vlastnosti
        /// </summary>
        public List<SharedCustomProperty> Properties { get; set; }

        /// <summary>
        /// Role
        /// </summary>
        public List<SharedRoleTree> Roles { get; set; }

        /// <summary>
        /// Verze objektů, které nejsou zahrnuté v balíčku jako závislé, ale je třeba ji do něj přidat
        /// </summary>
        public List<Guid> VersionsOutOfApplicationPackage { get; set; }

        /// <summary>
        /// PortalTabs ve formátu JSON
        /// </summary>
        public string PortalTabsJson { get; set; }

        /// <summary>
        /// Informace o vazbách mezi PortalTabs a konektory
        /// </summary>
        public List<ServerPortalTabConnectorInfo> PortalTabsConnectorInfos { get; set; }

        /// <summary>
        /// Connector name mapping applied on import, keyed by string; it is null unless set. Each
        /// key appears at most once, because Dictionary does not allow duplicate keys.
        /// </summary>
        public Dictionary<string, string> ImportConnectorsMapping { get; set; }

        /// <summary>
        /// Version 1 is the first format, so there is no previous version to map from.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
