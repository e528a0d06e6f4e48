/*
 * Reports license state: whether a license exists, its type and expiry text, the domain, machine
 * and motherboard identifiers, serialized usage rights and usage state, the license key, and a map
 * from connector species to display names. Every member is a field behind a get/set property with
 * no checks.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseInfo
    {
        #region ***Fields***

        /// <summary>
        /// Defaults to false. The other fields are not cleared or checked against it.
        /// </summary>
        private bool licenseExists;
        private string licenseType;
        /// <summary>
        /// Kept as text, not as a DateTime, so its format is set by whoever fills it and nothing
        /// here parses it.
        /// </summary>
        private string expirationDateInfo;
        private string domainName;
        private string machineName;
        private string motherBoardId;
        /// <summary>
        /// This field and the usage state below are serialized strings that this class never
        /// decodes.
        /// </summary>
        private string flowServerUsageRightsSerialized;
        private string flowServerUsageStateSerialized;
        private string licenseKey;
        /// <summary>
        /// Uses the default string comparer, so keys match case-sensitively and adding a duplicate
        /// key throws. It is null until assigned.
        /// </summary>
        private Dictionary<string, string> connectorSpeciesToDisplayName;
        
        #endregion

        #region ***Properties***

        public bool LicenseExists
        {
            get { return licenseExists; }
            set { licenseExists = value; }
        }

        public string LicenseType
        {
            get { return licenseType; }
            set { licenseType = value; }
        }

        public string ExpirationDateInfo
        {
            get { return expirationDateInfo; }
            set { expirationDateInfo = value; }
        }

        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }

        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
        
        public string MotherBoardId
        {
            get { return motherBoardId; }
            set { motherBoardId = value; }
        }

        public string FlowServerUsageRightsSerialized
        {
            get { return flowServerUsageRightsSerialized; }
            set { flowServerUsageRightsSerialized = value; }
        }

        public string FlowServerUsageStateSerialized
        {
            get { return flowServerUsageStateSerialized; }
            set { flowServerUsageStateSerialized = value; }
        }

        public string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        public Dictionary<string, string> ConnectorSpeciesToDisplayName
        {
            get { return connectorSpeciesToDisplayName; }
            set { connectorSpeciesToDisplayName = value; }
        }
        
        #endregion
    }
}
