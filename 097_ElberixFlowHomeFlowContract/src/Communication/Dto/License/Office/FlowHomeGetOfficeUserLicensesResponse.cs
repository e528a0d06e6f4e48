/*
 * Version 1 response holding a list of FlowHomeOfficeUserLicenseInfo entries.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeGetOfficeUserLicensesResponse : BcObject
    {
        public List<FlowHomeOfficeUserLicenseInfo> LicensesInfos { get; set; }

        public FlowHomeGetOfficeUserLicensesResponse()
        {
            Version = 1;

            // Starts as an empty list, so having no entries reads as zero items rather than null,
            // unless the setter is later given null.
            LicensesInfos = new List<FlowHomeOfficeUserLicenseInfo>();
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
