/*
 * Resolves suitcase identities to trinkets from the session's suitcase list. One lookup feeds both
 * members: CanResolve tests its result, and ResolveSuitcase uses it and loads the trinket through
 * the session's SQLite platform.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Runtime
{
    internal class RuntimeSessionSuitcaseResolver : ISuitcaseResolver
    {
        private readonly RuntimeSession session;

        public RuntimeSessionSuitcaseResolver(RuntimeSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Throws ProgrammerSanityException when the lookup yields nothing, so CanResolve is the
        /// non-throwing test for the same condition.
        /// </summary>
        public ValueTask<Trinket> ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer)
        {
            SuitcaseContents suitcaseContents = ResolveContentsOrNull(suitcaseIdentity);
            if (suitcaseContents == null)
            {
                throw new ProgrammerSanityException("Cannot find the suitcase.");
            }

            return suitcaseContents.GetTrinket(treasurer, session.SessionContext.SQLitePlatform);
        }

        public bool CanResolve(Guid suitcaseIdentity)
        {
            return ResolveContentsOrNull(suitcaseIdentity) != null;
        }

        private SuitcaseContents ResolveContentsOrNull(Guid suitcaseIdentity)
        {
            Suitcase suitcase = session.Suitcases.FirstOrDefault((Suitcase s) => s.Identifier == suitcaseIdentity);
            // A suitcase counts as unavailable when it is missing, has no contents, or is
            // currently updating.
            if (suitcase == null || !suitcase.HasContents || suitcase.IsUpdating)
            {
                return null;
            }

            return suitcase.ContentsOrNull;
        }
    }
}
