/*
 * Keeps each suitcase's files in its own storage subsector, named by the short form of the
 * suitcase Guid, and stores each treasure as an entry named by its own short Guid. Besides
 * per-suitcase access, clearing and combing, it finds a treasure by searching the subsectors in
 * turn, so callers need not know which suitcase holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    public class SuitcaseStorageCoordinator
    {
        private readonly IPersistentStorage suitcaseStorage;

        public SuitcaseStorageCoordinator(IPersistentStorage suitcaseStorage)
        {
            this.suitcaseStorage = suitcaseStorage;
        }

        public ValueTask Clear(Guid suitcaseId)
        {
            return suitcaseStorage.DeleteSubsector(suitcaseId.ToShortGuid());
        }

        public IPersistentStorage GetSuitcaseStorage(Guid suitcaseId)
        {
            return suitcaseStorage.Subsector(suitcaseId.ToShortGuid());
        }

        public ValueTask Comb(IEnumerable<Guid> keeperSuitcases)
        {
            var keepers = keeperSuitcases.Select(g => g.ToShortGuid()).ToArray();
            // The predicate is true only for the subsector names of the listed suitcases.
            return suitcaseStorage.CombSubsectors(s => keepers.Contains(s));
        }

        public IEnumerable<Guid> AllTreasuresForAllSuitcases {
            get {
                // Evaluated lazily: each enumeration walks every subsector again and parses every
                // entry name back into a Guid.
                return suitcaseStorage.Subsectors().SelectMany(s => s.Entries).Select(g => g.ParseShortGuid());
            }
        }

        public bool ContainsTreasureInAnySuitcase(Guid treasureId)
        {
            // Scans entries across all subsectors on each call and stops at the first match.
            return AllTreasuresForAllSuitcases.Contains(treasureId);
        }

        public async ValueTask<System.IO.Stream> ReadTreasureFromAnySuitcase(Guid treasureId)
        {
            var shortForm = treasureId.ToShortGuid();
            // The first subsector in enumeration order that holds the entry wins; if none does,
            // ProgrammerSanityException is thrown.
            foreach (var box in suitcaseStorage.Subsectors())
            {
                if (box.ContainsEntry(shortForm))
                {
                    return await box.ReadEntry(shortForm);
                }
            }
            throw new ProgrammerSanityException("Cannot find the given suitcase treasure.");
        }

        public bool CanGetDiskPaths => suitcaseStorage.CanGetDiskPaths;

        public IDiskPath GetTreasurePathFromAnySuitcase(Guid treasureId)
        {
            var shortForm = treasureId.ToShortGuid();
            foreach (var box in suitcaseStorage.Subsectors())
            {
                if (box.ContainsEntry(shortForm))
                {
                    return box.GetDiskPath(shortForm, false);
                }
            }
            throw new ProgrammerSanityException("Cannot find the given suitcase treasure.");
        }

        public ValueTask<System.IO.Stream> GetTreasureFromAnySuitcase(Guid treasureId)
        {
            var shortForm = treasureId.ToShortGuid();
            foreach (var box in suitcaseStorage.Subsectors())
            {
                if (box.ContainsEntry(shortForm))
                {
                    // Unlike ReadTreasureFromAnySuitcase, the read's ValueTask is returned
                    // directly instead of being awaited here.
                    return box.ReadEntry(shortForm);
                }
            }
            throw new ProgrammerSanityException("Cannot find the given suitcase treasure.");
        }
    }

}
