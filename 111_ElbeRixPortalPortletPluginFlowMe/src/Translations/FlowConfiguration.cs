using System;

namespace ElbeRix.Portal.PortletPlugin.FlowMenu.Translations
{
    /// <summary>
    /// One menu entry as stored in the "flowConfigurations" portlet property.
    /// </summary>
    public class FlowConfiguration
    {
        /// <summary>
        ///     The <see cref="Guid" /> of the entity.
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        ///     The basic name of the entity.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        ///     The description of the entity.
        /// </summary>
        public string Desc { get; set; }
    }
}
