/*
 * Version 1 reply holding a PineCode string; it derives from FlowHomeRequest and so inherits a
 * ResponseMapping too.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeServerPinResponse : FlowHomeRequest
    {
        public string PineCode { get; set; }

        public FlowHomeServerPinResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
