/*
 * Describes one named connector: its species and a string-to-string configuration map. ToString
 * returns Name, so lists display the connector by name.
 */
using System.Collections.Generic;

using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfiguration
    {
        private string _name;
        private string _species;

        private Dictionary<string, string> _configuration;

        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Shows Species under the label "Type" wherever FriendlyName attributes are read.
        /// </summary>
        [FriendlyName("Type")]
        public string Species { get { return _species; } set { _species = value; } }

        public Dictionary<string, string> Configuration { get { return _configuration; } set { _configuration = value; } }

        /// <summary>
        /// Ensures new instances have an empty, non-null configuration map.
        /// </summary>
        public SharedConnectorConfiguration()
        {
            Configuration = new Dictionary<string, string>();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
