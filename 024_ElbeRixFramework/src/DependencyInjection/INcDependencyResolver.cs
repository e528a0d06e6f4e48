/*
 * Pluggable container that NcDependencyResolver checks with IsRegistered before each Resolve.
 */
namespace ElbeRix.Framework.DependencyInjection
{
	public interface INcDependencyResolver
	{
		T Resolve<T>();
		bool IsRegistered<T>();
	}
}
