/*
 * Chooses the runtime Type to rebuild from a given packed container.
 */
using System;

namespace ElbeRix.Framework.Serialization {
	public interface IUnpackingTypeResolver {
		Type ResolveUnpackedType<TPacked>(TPacked packed)
			where TPacked : PackingContainer;
	}
}
