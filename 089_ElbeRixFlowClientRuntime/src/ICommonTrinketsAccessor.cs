/*
 * Creates a trinket space bound to one application package identity.
 */
using System;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface ICommonTrinketsAccessor
    {
        ITrinketSpace CreateTrinketSpace(Guid applicationPackageId);
    }
}
