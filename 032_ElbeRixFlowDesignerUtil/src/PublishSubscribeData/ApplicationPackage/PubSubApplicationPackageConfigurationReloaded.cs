/*
 * Holds one application package Guid, set by the constructor and read-only afterwards, with no
 * other state.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.ApplicationPackage
{
	public class PubSubApplicationPackageConfigurationReloaded
	{
		public PubSubApplicationPackageConfigurationReloaded(Guid applicationPackageIdentifier)
		{
			ApplicationPackageIdentifier = applicationPackageIdentifier;
		}

		public Guid ApplicationPackageIdentifier { get; }
	}
}
