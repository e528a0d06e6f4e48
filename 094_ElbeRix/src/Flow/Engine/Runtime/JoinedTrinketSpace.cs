/*
 * Presents several trinket spaces as one space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime
{
	public class JoinedTrinketSpace : ITrinketSpace
	{
		private IEnumerable<ITrinketSpace> trinketSpaces;

		public JoinedTrinketSpace(IEnumerable<ITrinketSpace> trinketSpaces)
		{
			this.trinketSpaces = trinketSpaces;
		}

		public IEnumerable<string> Names
		{
			get
			{
				// A name is listed only when exactly one space contains it, so a name held by two
				// or more spaces is hidden. Count is re-run for each name, so cost grows with
				// spaces times names.
				return trinketSpaces.SelectMany(t => t.Names)
					.Where(n => trinketSpaces.Count(t => t.Contains(n)) == 1);
			}
		}

		public bool Contains(string name)
		{
			return Names.Contains(name);
		}

		public Trinket Read(string name)
		{
            // Reads from the first space holding the name, even when Contains is false because
            // several spaces hold it; First throws when none does.
            return trinketSpaces.First(t => t.Contains(name)).Read(name);
		}
	}
}
