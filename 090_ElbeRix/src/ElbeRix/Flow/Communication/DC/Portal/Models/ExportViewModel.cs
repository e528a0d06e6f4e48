/*
 * Export payload made of a value string plus connector strings and workflow identifiers. Both
 * lists start empty so they can be appended to directly.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class ExportViewModel
    {
        public string Value { get; set; }
        public List<string> Connectors { get; set; }
        public List<Guid> Workflows { get; set; }

        public ExportViewModel()
        {
            Connectors = new List<string>();
            Workflows = new List<Guid>();
        }
    }
}
