/*
 * Version 1 response with no fields of its own, deriving from BcObject rather than
 * FlowHomeRequest.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeAddOfficeUserLicenseResponse : BcObject
    {
        public FlowHomeAddOfficeUserLicenseResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
