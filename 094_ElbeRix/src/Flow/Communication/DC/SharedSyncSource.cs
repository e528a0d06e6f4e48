/*
 * Bit flags for user sync sources that can be combined, so AdSync | AzureAdSync equals 3 and None
 * is 0.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
	[Flags]
	public enum SharedSyncSource
	{
		None = 0,
		AdSync = 1 << 0,
		AzureAdSync = 1 << 1
	}
}
