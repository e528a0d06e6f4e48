/*
 * One filter field: name, parameter, input type, precision, LovId, translation key and operator.
 * With no constructor, the strings start null and LovId is Guid.Empty.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter
{
    public class Filter
    {
        public string Name { get; set; }
        public string Parameter { get; set; }
        public string InputType { get; set; }
        public int Precision { get; set; }
        public Guid LovId { get; set; }
        public string TranslationKey { get; set; }
        public string Operator { get; set; }

    }
}
