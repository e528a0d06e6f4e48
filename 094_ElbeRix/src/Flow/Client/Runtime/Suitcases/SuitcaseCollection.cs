/*
 * Holds the session's suitcases and keeps them in step with a list of shared suitcases, then has
 * the storage coordinator comb storage down to the current identifiers. It can be packed into a
 * PackedSuitcaseCollection and rebuilt from one. Rebuilding takes the coordinator and session from
 * the packing context and reattaches contents without marking the session dirty.
 */
using System.Linq;
using System.Collections.Generic;

using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Runtime.Suitcases.Packed;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    public class SuitcaseCollection : ICanBePacked
    {
        private readonly RuntimeSession session;
        private readonly SuitcaseStorageCoordinator storageCoordinator;
        private readonly List<Suitcase> suitcases = new List<Suitcase>();

        internal SuitcaseCollection(RuntimeSession session, SuitcaseStorageCoordinator storageCoordinator)
        {
            this.session = session;
            this.storageCoordinator = storageCoordinator;
        }

        internal void Update(IEnumerable<SharedSuitcase> sharedSuitcases)
        {
            sharedSuitcases = sharedSuitcases.ToArray(); // Not safe to use more than once.
            // New identifiers become new Suitcase objects. Because the predicate rereads the list
            // as items are added, a duplicate identifier in the input produces only one suitcase.
            foreach (SharedSuitcase s in sharedSuitcases.Where(s => !suitcases.Any(s2 => s2.SharedSuitcase.Identifier == s.Identifier)))
            {
                suitcases.Add(new Suitcase(s, storageCoordinator, session));
            }
            // ToArray collects the removals first, since removing from the list while enumerating
            // it would throw.
            foreach (Suitcase s in suitcases.Where(s => !sharedSuitcases.Any(s2 => s2.Identifier == s.SharedSuitcase.Identifier)).ToArray())
            {
                suitcases.Remove(s);
            }
            foreach (Suitcase suitcase in suitcases)
            {
                // First always finds a match, because the previous loop removed every suitcase
                // absent from the input; with duplicates, the first entry wins.
                suitcase.SharedSuitcase = sharedSuitcases.First(s => s.Identifier == suitcase.SharedSuitcase.Identifier);
            }
            storageCoordinator.Comb(Suitcases.Select(s => s.Identifier));
        }

        public IEnumerable<Suitcase> Suitcases
        {
            get { return suitcases; }
        }

        /// <summary>
        /// Only suitcases with contents contribute an instance, so unpacking restores contents for
        /// exactly those.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSuitcaseCollection()
            {
                Suitcases = Suitcases.Select(s => s.SharedSuitcase).ToList(),
                Instances = Suitcases.Where(s => s.HasContents).Select(s => s.ContentsOrNull.SharedSuitcaseInstance).ToList()
            };
        }

        public SuitcaseCollection(PackedSuitcaseCollection packed, PackingContext context)
        {
            storageCoordinator = context.Peek<SuitcaseStorageCoordinator>();
            session = context.Peek<RuntimeSession>();

            suitcases = packed.Suitcases.Thing.Select(s => new Suitcase(s, storageCoordinator, session)).ToList();

            foreach (SharedSuitcaseInstance instance in packed.Instances.Thing)
            {
                // Each packed instance is matched to its suitcase by identifier; First throws if
                // no suitcase has that identifier.
                Suitcase suitcase = suitcases.First(s => s.Identifier == instance.SuitcaseIdentifier);
                SuitcaseContents contents = new SuitcaseContents(suitcase.SharedSuitcase, instance, storageCoordinator.GetSuitcaseStorage(suitcase.Identifier), context.Peek<IPackingKit>());
                suitcase.SetContentsWithoutBecomingDirty(contents);
            }
        }
    }
}
