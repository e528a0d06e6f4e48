/*
 * Serializable historical queue entry that pairs a process identity, stored as a string, with a
 * multilanguage text.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework;
using ElbeRix.Flow.Communication.DC;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedHistoricalQueueItem : PackingContainer
	{
		public PackedString ProcessIdentity { get; set; }
		public PackedObject<SharedMultilanguageString> Text { get; set; }
	}
}
