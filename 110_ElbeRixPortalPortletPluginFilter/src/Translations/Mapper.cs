/*
 * Holds a Guid code and a display name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Filter.Translations
{
    public class Mapper
    {
        public Guid Code { get; set; }
        public string DisplayName { get; set; }
    }
}
