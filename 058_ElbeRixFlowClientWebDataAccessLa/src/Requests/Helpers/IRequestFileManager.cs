/*
 * Fills a request object's files from the incoming HTTP request.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers
{
    public interface IRequestFileManager<in T>
    {
        void PopulateFiles(T request, IHttpRequest httpRequest);
    }
}
