/*
 * Serializable session queue made of a packed list of buckets.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedRuntimeSessionQueue : PackingContainer
	{
		public PackedList Buckets { get; set; }
	}
}
