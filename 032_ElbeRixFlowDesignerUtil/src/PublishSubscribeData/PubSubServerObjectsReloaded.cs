/*
 * Holds a single Guid identifier, fixed by the constructor and read-only.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData
{
	public class PubSubServerObjectsReloaded
	{
		public PubSubServerObjectsReloaded(Guid identifier)
		{
			Identifier = identifier;
		}

		public Guid Identifier { get; }
	}
}
