/*
 * Version 1 response whose only field holds a signed, serialized license certificate file as a
 * string; this class does not parse that text.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License
{
    public class FlowHomeLicenseResponse : BcObject
    {
        public string LicenseCertificateFileSignedSerialized { get; set; }

        public FlowHomeLicenseResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
