/*
 * Holds one process-wide mutable Version, null until some code assigns it.
 */
using System;

namespace ElbeRix.Flow.Installer.Controls
{
	public static class ServerVersion
	{
		public static Version serverVersion;
	}
}
