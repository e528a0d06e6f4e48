/*
 * Splits one storage root into a subsector per suitcase, named by the suitcase Guid's short form,
 * and looks treasures up across all subsectors. Comb removes every subsector whose name is not in
 * a keep list, and Clear removes one. Treasure reads scan subsectors in the order storage returns
 * them and use the first one holding the entry. A treasure present in two suitcases is therefore
 * served from whichever comes first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	public class SuitcaseStorageCoordinator
	{
		private IPersistentStorage suitcaseStorage;

		public SuitcaseStorageCoordinator(IPersistentStorage suitcaseStorage)
		{
			this.suitcaseStorage = suitcaseStorage;
		}

		public void Clear(Guid suitcaseId)
		{
			this.suitcaseStorage.DeleteSubsector(suitcaseId.ToShortGuid());
		}

		public IPersistentStorage GetSuitcaseStorage(Guid suitcaseId)
		{
			return this.suitcaseStorage.Subsector(suitcaseId.ToShortGuid());
		}

		public void Comb(IEnumerable<Guid> keeperSuitcases)
		{
			// The keepers are converted once into short-guid strings, the same form as subsector
			// names, so the predicate compares like with like.
			var keepers = keeperSuitcases.Select(g => g.ToShortGuid()).ToArray();
			this.suitcaseStorage.CombSubsectors(s => keepers.Contains(s));
		}

		//Treasure management

		public IEnumerable<Guid> AllTreasuresForAllSuitcases
		{
			get
			{
				// Every entry name in every subsector is parsed back into a Guid. A treasure
				// stored in two suitcases appears twice.
				return this.suitcaseStorage.Subsectors().SelectMany(s => s.Entries)
					.Select(g => g.ParseShortGuid());
			}
		}

		public bool ContainsTreasureInAnySuitcase(Guid treasureId)
		{
			// Each call scans every entry of every subsector.
			return this.AllTreasuresForAllSuitcases.Contains(treasureId);
		}

		public System.IO.Stream ReadTreasureFromAnySuitcase(Guid treasureId)
		{
			var tryEntry = treasureId.ToShortGuid();
			foreach (var suitcase in this.suitcaseStorage.Subsectors())
				if (suitcase.ContainsEntry(tryEntry))
					return suitcase.ReadEntry(tryEntry);
			// Callers are expected to check ContainsTreasureInAnySuitcase first, because a miss
			// throws instead of returning null.
			throw new ProgrammerSanityException("Cannot find the given suitcase treasure.");
		}

		public bool CanGetDiskPaths
		{
			get { return this.suitcaseStorage.CanGetDiskPaths; }
		}

		public string GetTreasurePathFromAnySuitcase(Guid treasureId)
		{
			var tryEntry = treasureId.ToShortGuid();
			foreach (var suitcase in this.suitcaseStorage.Subsectors())
				if (suitcase.ContainsEntry(tryEntry))
					return suitcase.GetDiskPath(tryEntry, false);
			throw new ProgrammerSanityException("Cannot find the given suitcase treasure.");
		}
	}
}
