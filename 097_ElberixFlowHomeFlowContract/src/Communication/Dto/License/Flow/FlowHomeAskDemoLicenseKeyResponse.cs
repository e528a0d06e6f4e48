/*
 * Version 1 response with no fields of its own, derived from BcObject rather than FlowHomeRequest.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskDemoLicenseKeyResponse : BcObject
    {
        public FlowHomeAskDemoLicenseKeyResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
