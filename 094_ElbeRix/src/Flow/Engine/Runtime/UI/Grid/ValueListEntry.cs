/*
 * Immutable choice in a ValueList: the Trinket value stays internal, while display text and key
 * are public for rendering and for saving a selection by key.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public class ValueListEntry
	{
		private Trinket _value;
		private string _displayText;
		private string _key;

		internal ValueListEntry(Trinket value, string displayText, string key)
		{
			this.Value = value;
			this.DisplayText = displayText;
			this.Key = key;
		}

		internal Trinket Value { get => _value; private set => _value = value; }
		public string DisplayText { get => _displayText; private set => _displayText = value; }
		public string Key { get => _key; private set => _key = value; }
	}
}
