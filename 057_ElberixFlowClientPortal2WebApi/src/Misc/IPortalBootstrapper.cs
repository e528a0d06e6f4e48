/*
 * Declares a single parameterless Run entry point for starting the portal.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Misc;

public interface IPortalBootstrapper
{
    void Run();
}
