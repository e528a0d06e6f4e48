/*
 * Settings for a text widget that holds a single Value string. The constructor creates the
 * listener and auto-refresh settings, which the base configuration declares.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;

namespace Elberix.Flow.Client.Portal2.Plugins.Text;

public class TextConfiguration : PluginConfigurationBase
{
    public string Value { get; set; }

    public TextConfiguration()
    {
        ListenersConfiguration = new ListenersConfiguration();
        AutoRefreshConfiguration = new AutoRefreshConfiguration();
    }
}
