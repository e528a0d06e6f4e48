/*
 * Carries an exception together with a trinket held as the original input.
 */
using System;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	public abstract class ExceptionTrinket : Trinket
	{
		public Exception Exception { get; set; }
		public Trinket OriginalInput { get; set; }
	}
}
