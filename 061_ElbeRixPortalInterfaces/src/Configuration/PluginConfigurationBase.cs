/*
 * Gives every derived plugin configuration non-null refresh, flow hosting and palette settings.
 * Palette colours are read from the CustomPortletContainerColors app setting each time an instance
 * is built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public abstract class PluginConfigurationBase
    {
        public virtual bool isTitleEnabled { get; set; }

        public virtual RefreshModel RefreshModel { get; set; }

        public virtual FlowHostingModel FlowHostingModel { get; set; }

        public virtual PaletteOptions paletteOptions { get; set; }

        public virtual PaletteOptions paletteTextOptions { get; set; }

        public virtual bool IgnoreExecutionCheck { get; set; }

        protected PluginConfigurationBase()
        {
            RefreshModel = new RefreshModel();

            FlowHostingModel = new FlowHostingModel();

            // Defaults to 12 columns of 34×34 tiles. A setting of "red, blue" is split on commas
            // and trimmed to ["red", "blue"], and a missing setting gives an empty list.
            paletteOptions = new PaletteOptions
            {
                columns = 12,
                tileSize = new TileSize
                {
                    width = 34,
                    height = 34
                },
                palette = WebConfigurationManager.AppSettings["CustomPortletContainerColors"]?.Split(',').Select(sValue => sValue.Trim()).ToList() ??
                          new List<string>()
            };

            // Both properties now refer to one object, so a field changed through either shows
            // through the other until one is reassigned.
            paletteTextOptions = paletteOptions;
        }
    }
}
