/*
 * Response listing Office user license entries; the constructor creates an empty list, so a new
 * response never has null LicensesInfos.
 */
using System;
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeGetOfficeUserLicensesResponse : BcObject
    {
        public FlowHomeGetOfficeUserLicensesResponse()
        {
            Version = 1;
            LicensesInfos = new List<FlowHomeOfficeUserLicenseInfo>();
        }

        public List<FlowHomeOfficeUserLicenseInfo> LicensesInfos { get; set; }
    }
}
