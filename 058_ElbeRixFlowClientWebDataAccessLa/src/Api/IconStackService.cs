/*
 * Returns IconHelper's stream for the key icon-size built from the request, so icon save at size
 * 16 asks for save-16.
 */
using System.IO;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Icons;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class IconStackService : Service
    {
        public Stream Get(IconRequest iconRequest)
        {
            return IconHelper.IconStream(string.Format("{0}-{1}", iconRequest.Icon, iconRequest.Size));
        }
    }
}
