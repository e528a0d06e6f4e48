/*
 * Settings shared by plugin configurations: export and title switches, listener and receiver
 * wiring, auto-refresh, tooltip and header visibility. The constructor creates the three nested
 * configuration objects, turns the title on and export off, and sets the header to visible. It
 * leaves the obsolete AutoHideHeader null. MakeSafeContent does nothing at this level, and derived
 * types such as StandardDataSourceConfiguration override it to blank their query data.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Receivers;
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class PluginConfigurationBase : IPluginConfiguration
    {
        public bool Exportable { get; set; }
        public bool IsTitleEnabled { get; set; }
        public ListenersConfiguration ListenersConfiguration { get; set; }
        public ReceiversConfiguration ReceiversConfiguration { get; set; }

        public AutoRefreshConfiguration AutoRefreshConfiguration { get; set; }

        public string TooltipValue { get; set; }
        public bool ShowTooltip { get; set; }
        public string HeaderVisibility { get; set; }

        [Obsolete("This property should no longer be used, instead please use HeaderVisibility")]
        public bool? AutoHideHeader { get; set; }

        public PluginConfigurationBase()
        {
            ListenersConfiguration = new ListenersConfiguration();
            ReceiversConfiguration = new ReceiversConfiguration();
            AutoRefreshConfiguration = new AutoRefreshConfiguration();
            IsTitleEnabled = true;
            Exportable = false;
            // HeaderVisibility is a string property, so the constant assigned from the DAL enums
            // namespace must be a string.
            HeaderVisibility = Elberix.Flow.Client.Portal2.DAL.Enums.HeaderVisibility.VISIBLE;
            AutoHideHeader = null;
        }

        /// <summary>
        /// Removes sensitive or instance specific information
        /// </summary>
        public virtual void MakeSafeContent()
        {
        }
    }
}
