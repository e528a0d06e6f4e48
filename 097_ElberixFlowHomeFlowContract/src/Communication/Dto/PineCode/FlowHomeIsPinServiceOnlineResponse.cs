/*
 * Version 1 reply holding a single IsOnline flag; it derives from FlowHomeRequest, so it also
 * carries a ResponseMapping.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeIsPinServiceOnlineResponse : FlowHomeRequest
    {
        public bool IsOnline { get; set; }

        public FlowHomeIsPinServiceOnlineResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
