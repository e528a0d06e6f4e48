/*
 * Looks up an app's component version in the execution context and pairs it with the context's
 * package id.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Context;

public static class ExecutionContextExtensions
{
	public static IMaybe<(AppVersion AppVersion, ApplicationPackageId PackageId)> ResolveComponentVersionMapping(this IExecutionContext context, AppId id)
	{
		// A missing AppId yields None rather than throwing. Every found entry is paired with the
		// same context.PackageId, whatever the id.
		if (!context.ComponentVersions.TryGetValue(id, out AppVersion appVersion)) return new None<(AppVersion, ApplicationPackageId)>();
		return new Maybe<(AppVersion AppVersion, ApplicationPackageId PackageId)>((appVersion, context.PackageId));
	}
}
