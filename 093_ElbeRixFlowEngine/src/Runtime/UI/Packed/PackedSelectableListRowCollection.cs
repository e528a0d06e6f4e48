/*
 * Packed collection of selectable rows with the selected indices as ints and a multiselect flag.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSelectableListRowCollection : PackingContainer
    {
		public PackedList Rows
		{
			get;
			set;
		}

		public PackedObject<List<int>> SelectedIndices
		{
			get;
			set;
		}

		public PackedBoolean Multiselect
		{
			get;
			set;
		}
    }
}
