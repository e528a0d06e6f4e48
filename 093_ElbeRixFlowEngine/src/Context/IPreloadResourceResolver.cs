/*
 * Asynchronously resolves a preload resource id to a script Value using an ITreasurer, and may
 * return an empty IMaybe.
 */
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Context;

public interface IPreloadResourceResolver
{
	ValueTask<IMaybe<Value>> ResolvePreloadResource(PreloadResourceId resourceId, ITreasurer treasurer);
}
