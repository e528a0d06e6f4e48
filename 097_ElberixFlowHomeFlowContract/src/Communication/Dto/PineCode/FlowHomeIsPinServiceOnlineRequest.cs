/*
 * Version 1 request with no fields of its own; only the inherited ResponseMapping and the version
 * travel with it.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeIsPinServiceOnlineRequest : FlowHomeRequest
    {
        public FlowHomeIsPinServiceOnlineRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
