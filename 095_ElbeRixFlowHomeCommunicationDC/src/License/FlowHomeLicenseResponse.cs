/*
 * License response carrying a signed, serialized license certificate file as a single string.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License
{
    public class FlowHomeLicenseResponse : BcObject
    {
        public FlowHomeLicenseResponse()
        {
            Version = 1;
        }

        public string LicenseCertificateFileSignedSerialized { get; set; }
    }
}
