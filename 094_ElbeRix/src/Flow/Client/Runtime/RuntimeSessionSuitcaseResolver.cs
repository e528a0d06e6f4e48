/*
 * Resolves suitcases from the session's suitcase list: a suitcase resolves only if one with the
 * given identifier exists and has contents set.
 */
using System;
using System.Linq;

using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Flow.Client.Runtime.Suitcases;

namespace ElbeRix.Flow.Client.Runtime
{
    class RuntimeSessionSuitcaseResolver : ISuitcaseResolver
    {
        private readonly RuntimeSession session;

        public RuntimeSessionSuitcaseResolver(RuntimeSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Throws ProgrammerSanityException in exactly the cases where CanResolve returns false.
        /// Otherwise the contents build the trinket using the given treasurer and the session's
        /// SQLite platform.
        /// </summary>
        public Trinket ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer)
        {
            SuitcaseContents suitcase = ResolveContentsOrNull(suitcaseIdentity);
            if (suitcase == null) throw new ProgrammerSanityException("Cannot find the suitcase.");
            return suitcase.GetTrinket(treasurer, session.SessionContext.SQLitePlatform);
        }

        public bool CanResolve(Guid suitcaseIdentity)
        {
            return ResolveContentsOrNull(suitcaseIdentity) != null;
        }

        private SuitcaseContents ResolveContentsOrNull(Guid suitcaseIdentity)
        {
            // FirstOrDefault takes the first match, so with duplicate identifiers only the first
            // suitcase is considered.
            Suitcase suitcase = session.Suitcases.FirstOrDefault(s => s.Identifier == suitcaseIdentity);
            if (suitcase == null || !suitcase.HasContents)
            {
                return null;
            }

            return suitcase.ContentsOrNull;
        }
    }
}
