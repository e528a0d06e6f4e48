/*
 * Packing container with one SensitiveSession slot. SharedSensitiveSession.Pack fills it, and its
 * packed constructor reads it.
 */
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Packed
{
	public class PackedSensitiveFlowSession : PackingContainer
	{
		private PackedObject<SharedSensitiveSession> _sensitiveSession;

		public PackedObject<SharedSensitiveSession> SensitiveSession
		{
			get { return _sensitiveSession; }
			set { _sensitiveSession = value; }
		}
	}
}
