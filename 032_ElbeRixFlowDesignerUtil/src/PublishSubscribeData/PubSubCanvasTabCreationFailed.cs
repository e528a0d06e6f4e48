/*
 * Carries the version Guid passed to its constructor as a read-only property, and nothing else.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData
{
	public class PubSubCanvasTabCreationFailed
	{
		public Guid VersionIdentifier { get; }

		public PubSubCanvasTabCreationFailed(Guid versionIdentifier)
		{
			VersionIdentifier = versionIdentifier;
		}
	}
}
