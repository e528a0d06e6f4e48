/*
 * Request to create a customer license, at Version 2. GetFromPreviousVersion upgrades a version 1
 * JSON object by copying its fields through FlowHomeCreateCustomerLicenseRequestVer1.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.Flow.Home.Communication.DC.Archive;
using Elberix.Flow.Home.Communication.DC.Archive.FlowHomeCreateCustomerLicenseRequestArchive;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public class FlowHomeCreateCustomerLicenseRequest : FlowHomeRequest
    {
        public FlowHomeCreateCustomerLicenseRequest()
        {
            Version = 2;
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            var ver1 = FlowHomeCreateCustomerLicenseRequestVer1.GetArchiveVersion(jObject);
            // Key and FlowServerPath have no version 1 source and stay null; IsFromVersion1 marks
            // the result as upgraded.
            return new FlowHomeCreateCustomerLicenseRequest
            {
                DomainName = ver1.DomainName,
                MachineName = ver1.MachineName,

                // New data.
                IsFromVersion1 = true,
                ResponseMapping = ver1.ResponseMapping,
                FlowVersion = ver1.FlowVersion
            };
        }
        public string DomainName { get; set; }
        public string MachineName { get; set; }
        /// <summary>
        /// the unique key of installation.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Set only by GetFromPreviousVersion; a directly constructed request leaves it false.
        /// </summary>
        public bool IsFromVersion1 { get; set; } //is created from version 1
        public string FlowVersion { get; set; }
        public string FlowServerPath { get; set; }
    }
}
