/*
 * Passes the name "Speedometer" to the base package and overrides nothing, so all behavior comes
 * from the base.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;

namespace Elberix.Flow.Client.Portal2.Plugins.Speedometer;

public class SpeedometerPluginPackage   : PluginPackageBase<SpeedometerConfiguration>
{
    public SpeedometerPluginPackage()
        : base("Speedometer")
    {
    }
}
