/*
 * Describes one configuration entry of a connector species: its key, type, display label, whether
 * it is optional, and a list of value pairs. Values stays null until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfigurationKey
    {
        private string _key;
        private string _type;
        private string _displayName;
        private bool _optional;
        
        /// <summary>
        /// Pairs are kept in a list, so order is preserved and duplicate keys are allowed.
        /// </summary>
        private List<KeyValuePair<string, string>> _values;

        public string Key { get { return _key; } set { _key = value; } }
        public string Type { get { return _type; } set { _type = value; } }
        public string DisplayName { get { return _displayName; } set { _displayName = value; } }
        public bool Optional { get { return _optional; } set { _optional = value; } }
        public List<KeyValuePair<string, string>> Values { get { return _values; } set { _values = value; } }
    }
}
