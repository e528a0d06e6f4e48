using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    /// <summary>
    /// Menu configuration (for a Work Station)
    /// </summary>
    public class SharedApplicationPackageMenu
    {
        /// <summary>
        /// Menu Identifier
        /// </summary>
        public Guid MenuIdentifier { get; set; }

        /// <summary>
        /// Name of Menu
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Identifier of used workflows
        /// </summary>
        public List<Guid> UsedWorkflowsIdentifiers { get; set; }

        /// <summary>
        /// Name of used roles
        /// </summary>
        public List<String> UsedRolesNames { get; set; }
    }

    /// <summary>
    /// Shared application workflow
    /// </summary>
    public class SharedApplicationPackageWorkflow
    {
        /// <summary>
        /// Workflow identifier on Flow Server
        /// </summary>
        private String _workflowName;
        public String WorkflowName
        {
            get { return _workflowName; }
            set { _workflowName = value; }
        }

        /// <summary>
        /// Version number.
        /// 1000 is a stable version
        /// 9999 is a evloping version
        /// </summary>
        private int _versionNumber;
        public int VersionNumber
        {
            get { return _versionNumber; }
            // Any int is accepted here; nothing limits the value to 1000 or 9999.
            set { _versionNumber = value; }
        }

        /// <summary>
        /// Dispaly structure name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Built on every read, so it always follows the current name and version. For
                // example, "Orders" with version 1000 gives "Orders (ver 1000)"; a null name gives
                // " (ver 1000)".
                return String.Format("{0} (ver {1})", WorkflowName, VersionNumber);
            }
        }

        /// <summary>
        /// Flow Server Workflow version
        /// </summary>
        private Guid _flowServerObjectVersionIdentifier;
        public Guid FlowServerObjectVersionIdentifier
        {
            get { return _flowServerObjectVersionIdentifier; }
            set { _flowServerObjectVersionIdentifier = value; }
        }

        /// <summary>
        /// Flow Server Object Identifier
        /// </summary>
        private Guid _flowServerObjectIdentifier;
        public Guid FlowServerObjectIdentifier
        {
            get { return _flowServerObjectIdentifier; }
            set { _flowServerObjectIdentifier = value; }
        }

        /// <summary>
        /// Name of used connectors
        /// </summary>
        private List<String> _usedConnectorsNames;
        /// <summary>
        /// These three lists stay null until assigned, so readers must check for null before
        /// enumerating.
        /// </summary>
        public List<String> UsedConnectorsNames
        {
            get { return _usedConnectorsNames; }
            // The given list reference is stored as is, so later changes the caller makes to that
            // list show up here.
            set { _usedConnectorsNames = value; }
        }

        /// <summary>
        /// Name of used properties
        /// </summary>
        private List<String> _usedPropertiesNames;
        public List<String> UsedPropertiesNames
        {
            get { return _usedPropertiesNames; }
            set { _usedPropertiesNames = value; }
        }

        /// <summary>
        /// Name of used roles
        /// </summary>
        private List<String> _usedRolesNames;
        public List<String> UsedRolesNames
        {
            get { return _usedRolesNames; }
            set { _usedRolesNames = value; }
        }
    }
}
