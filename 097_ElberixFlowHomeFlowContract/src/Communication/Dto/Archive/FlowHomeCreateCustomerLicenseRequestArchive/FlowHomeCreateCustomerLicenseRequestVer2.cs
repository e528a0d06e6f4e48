/*
 * Version-2 stored form of the customer-license request, adding a key, a flow server path and a
 * marker for upgraded requests. GetArchiveVersion reads version 2 directly; any other version is
 * read through FlowHomeCreateCustomerLicenseRequestVer1 and copied across, so a failure there
 * comes back to the caller as its exception.
 */
using System;
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateCustomerLicenseRequestArchive
{
    public class FlowHomeCreateCustomerLicenseRequestVer2 : BcObject
    {
        /// <summary>
        /// Unlike version 1, only the version is set here; the type and assembly names are left
        /// untouched.
        /// </summary>
        public FlowHomeCreateCustomerLicenseRequestVer2()
        {
            Version = 2;
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }
        public string Key { get; set; }
        public string FlowServerPath { get; set; }
        public bool IsFromVersion1 { get; set; }

        public static FlowHomeCreateCustomerLicenseRequestVer2 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateCustomerLicenseRequestVer2>(jObject);
            }

            // For this path, Key and FlowServerPath stay null because version 1 has no such
            // fields. IsFromVersion1 is set to true so later code can tell an upgraded request
            // from one stored as version 2.
            var verIt = FlowHomeCreateCustomerLicenseRequestVer1.GetArchiveVersion(jObject);
            return new FlowHomeCreateCustomerLicenseRequestVer2()
                {
                    DomainName = verIt.DomainName,
                    MachineName = verIt.MachineName,
                    ResponseMapping = verIt.ResponseMapping,
                    FlowVersion = verIt.FlowVersion,
                    IsFromVersion1 = true
                };
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
