/*
 * Resolves services by type and reports whether a type has been registered.
 */
namespace ElbeRix.Framework.DependencyInjection
{
	public interface INcDependencyResolver
	{
		T Resolve<T>();
		bool IsRegistered<T>();
	}
}
