/*
 * Version 1 response with no fields of its own; like its request it is marked Obsolete, so
 * referencing it triggers a compiler warning.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    [Obsolete("Not used from Flow 6.14.")]
    public class FlowHomeUpdateFlowServerAddressResponse : BcObject
    {
        public FlowHomeUpdateFlowServerAddressResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
