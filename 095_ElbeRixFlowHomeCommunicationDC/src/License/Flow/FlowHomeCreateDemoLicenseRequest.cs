/*
 * Request to create a demo license, at Version 2. GetFromPreviousVersion upgrades a version 1 JSON
 * object read through FlowHomeCreateDemoLicenseRequestVer1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.Flow.Home.Communication.DC.Archive;
using Elberix.Flow.Home.Communication.DC.Archive.FlowHomeCreateDemoLicenseRequestArchive;
using System;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public class FlowHomeCreateDemoLicenseRequest : FlowHomeRequest
    {
        public FlowHomeCreateDemoLicenseRequest()
        {
            Version = 2;
            // New requests default to requiring the key; only objects upgraded from version 1 get
            // false.
            MustUseKey = true; //backward compatible!
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            var ver1 = FlowHomeCreateDemoLicenseRequestVer1.GetArchiveVersion(jObject);
            // Version 1 carried no Key, so Key stays null here and MustUseKey is set false,
            // overriding the constructor default of true.
            return new FlowHomeCreateDemoLicenseRequest
            {
                DomainName = ver1.DomainName,
                MachineName = ver1.MachineName,
                MotherBoardId = ver1.MotherBoardId,
                MustUseKey = false,

                ResponseMapping = ver1.ResponseMapping,
                FlowVersion = ver1.FlowVersion,
            };
        }
        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
        /// <summary>
        /// The license key that is used to generate the demo license.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// True for new requests, false for ones upgraded from version 1.
        /// </summary>
        public bool MustUseKey { get; set; } //is backward compatible
        public string FlowVersion { get; set; }
    }
}
