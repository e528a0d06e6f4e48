/*
 * Picks a field's value after a reload from three inputs: the value first loaded, the value the
 * user left, and the newly loaded value, according to the strategy.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public static class ValueMerger
	{
		public static TValue Merge<TValue>(TValue initialValue,
			TValue typedValue, TValue newInitialValue, ReloadMergeStrategy strategy)
		{
			switch (strategy)
			{
				case ReloadMergeStrategy.DiscardChanges:
					return newInitialValue;
				case ReloadMergeStrategy.KeepMyChanges:
					// Untouched input takes the new load. For example, initial "08:00", typed
					// "08:00" and new "10:00" give "10:00".
					if (initialValue.Equals(typedValue))
					{
						return newInitialValue;
					}

					return typedValue;
				case ReloadMergeStrategy.KeepTheirChanges:
					if (initialValue.Equals(newInitialValue))
					{
						return typedValue;
					}
					if (!initialValue.Equals(newInitialValue))
					{
						return newInitialValue;
					}

					return newInitialValue;
				default:
					return newInitialValue;
			}
		}
	}
}
