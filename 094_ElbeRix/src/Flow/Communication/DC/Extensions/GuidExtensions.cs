/*
 * Builds a version's file name by appending ".fso" to the string that GuidAssistant.ToShortGuid
 * returns for the version id.
 */
using System;
using GuidAssistant = ElbeRix.Framework.Util.GuidExtensions;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
	public static class GuidExtensions
	{
		public static string FlowServerObjectVersionFileName( this Guid flowServerObjectVersionId )
		{
			return GuidAssistant.ToShortGuid( flowServerObjectVersionId ) + ".fso";
		}
	}
}
