/*
 * Same shape as the configuration-reloaded type: one read-only application package Guid passed to
 * the constructor.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.ApplicationPackage
{
	public class PubSubApplicationPackageMetadataChanged
	{
		public PubSubApplicationPackageMetadataChanged(Guid applicationPackageIdentifier)
		{
			ApplicationPackageIdentifier = applicationPackageIdentifier;
		}

		public Guid ApplicationPackageIdentifier { get; }
	}
}
