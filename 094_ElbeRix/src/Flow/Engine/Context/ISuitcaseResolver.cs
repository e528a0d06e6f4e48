/*
 * Turns a suitcase identity into a trinket with help from a treasurer; CanResolve tells whether a
 * given identity is handled.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ISuitcaseResolver
    {
        Trinket ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer);
        bool CanResolve(Guid suitcaseIdentity);
    }
}
