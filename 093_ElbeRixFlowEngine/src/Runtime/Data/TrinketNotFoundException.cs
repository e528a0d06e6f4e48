/*
 * Derives from KeyNotFoundException, so handlers written for missing dictionary keys also catch
 * it.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketNotFoundException : KeyNotFoundException
	{
		public TrinketNotFoundException(string trinketName) : base($"Could not find trinket '{trinketName}'") { }
	}
}
