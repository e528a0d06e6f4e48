/*
 * Defines three string constants whose values match their own names.
 */
using System;

namespace ElbeRix.Portal.DAL.Misc
{
	public class PortalProperty
	{
		public const string PortalLeftMargin = "PortalLeftMargin";
		public const string PortalRightMargin = "PortalRightMargin";
		public const string Version = "Version";
	}
}
