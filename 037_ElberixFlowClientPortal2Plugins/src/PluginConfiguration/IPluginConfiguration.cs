/*
 * Settings every plugin configuration carries: title flag, event listeners and receivers,
 * auto-refresh, header visibility, and content sanitising.
 */
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Receivers;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

public interface IPluginConfiguration
{
    bool IsTitleEnabled { get; set; }

    ListenersConfiguration ListenersConfiguration { get; set; }

    ReceiversConfiguration ReceiversConfiguration { get; set; }

    AutoRefreshConfiguration AutoRefreshConfiguration { get; set; }

    void MakeSafeContent();

    string HeaderVisibility { get; set; }
        
    /// <summary>
    /// Nullable, so an unset value can be told apart from an explicit false.
    /// </summary>
    bool? AutoHideHeader{ get; set; }
}
