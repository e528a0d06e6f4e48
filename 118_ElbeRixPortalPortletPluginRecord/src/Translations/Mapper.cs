/*
 * Plain holder that links a Guid code to a display name and a database column.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Translations
{
    public class Mapper
    {
        public Guid Code { get; set; }

        public string DisplayName { get; set; }

        public string DatabaseColumn { get; set; }
    }
}
