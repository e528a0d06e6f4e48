/*
 * Gives the configuration framework the web application's root configuration, opened through
 * WebConfigurationManager for the "~" virtual path.
 */
using ElbeRix.Framework.DotNet.Configuration;
using System.Configuration;
using System.Web;
using System.Web.Configuration;

namespace ElbeRix.Portal.Web.Misc
{
    public class WebConfigurationProvider : IConfigurationProvider
    {
        public Configuration GetConfiguration()
        {
            return WebConfigurationManager.OpenWebConfiguration("~");
        }
    }
}
