/*
 * Tab import input made of a data string and a string-to-string connector mapping.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabImportViewModel
    {
        public string Data { get; set; }
        public Dictionary<string, string> Connectors { get; set; }
    }
}
