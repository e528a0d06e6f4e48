/*
 * Tooltip settings: the tooltip text, a label, an identifying Guid and the list of fields shown.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip
{
    public class TooltipConfiguration
    {
        public TooltipConfiguration()
        {
            this.Fields = new List<TooltipFieldConfiguration>();
            // The constructor leaves Tooltip null and Code at Guid.Empty, while Fields starts as
            // an empty list.
            this.Tooltip = null;
            this.Code = Guid.Empty;
        }

        public string Tooltip { get; set; }
        public string Label { get; set; }
        public Guid Code { get; set; }
        public List<TooltipFieldConfiguration> Fields { get; set; }
    }
}
