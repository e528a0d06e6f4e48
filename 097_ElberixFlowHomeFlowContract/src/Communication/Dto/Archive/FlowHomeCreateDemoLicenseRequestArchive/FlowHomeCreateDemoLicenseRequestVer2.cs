/*
 * Version-2 stored form of the demo-license request, adding a key and a MustUseKey flag to the
 * version-1 fields. GetArchiveVersion reads version 2 directly and sends any other version through
 * FlowHomeCreateDemoLicenseRequestVer1. It then copies the five shared fields into a new instance,
 * so a failure in the version-1 reader reaches the caller unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateDemoLicenseRequestArchive
{
    public class FlowHomeCreateDemoLicenseRequestVer2 : BcObject
    {
        /// <summary>
        /// Only the version is stamped; no type or assembly name is assigned in this constructor.
        /// </summary>
        public FlowHomeCreateDemoLicenseRequestVer2()
        {
            Version = 2;
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }
        public string Key { get; set; }
        public bool MustUseKey { get; set; }

        public static FlowHomeCreateDemoLicenseRequestVer2 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateDemoLicenseRequestVer2>(jObject);
            }

            var verIt = FlowHomeCreateDemoLicenseRequestVer1.GetArchiveVersion(jObject);
            // Key stays null on this path. MustUseKey is written as false, which matches the bool
            // default, so a request upgraded from version 1 never requires a key.
            return new FlowHomeCreateDemoLicenseRequestVer2
            {
                DomainName = verIt.DomainName,
                MachineName = verIt.MachineName,
                MotherBoardId = verIt.MotherBoardId,
                ResponseMapping = verIt.ResponseMapping,
                FlowVersion = verIt.FlowVersion,
                MustUseKey = false
            };
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
