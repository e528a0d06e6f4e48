/*
 * Supplies the writable Configuration that DotNetConfigurationManager edits and saves when storing
 * a date setting.
 */
using System.Configuration;

namespace ElbeRix.Framework.DotNet.Configuration
{
    public interface IConfigurationProvider
    {
        System.Configuration.Configuration GetConfiguration();
    }
}
