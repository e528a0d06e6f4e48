using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
	/// <summary>
	/// Defines an exception that is thrown whenever a specific Trinket with a name could not be found.
	/// </summary>
	public class TrinketNotFoundException : KeyNotFoundException
	{
		public TrinketNotFoundException() {}

		/// <summary>
		/// The name goes only into the message; no property keeps it.
		/// </summary>
		public TrinketNotFoundException(string trinketName) : base (string.Format("Could not find trinket: {0}", trinketName))
		{
		}
	}

}
