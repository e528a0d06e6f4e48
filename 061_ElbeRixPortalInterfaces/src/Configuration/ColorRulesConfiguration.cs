/*
 * Holds a default colour plus a list of colour rules, each comparing FirstValue and SecondValue
 * with a named Func and ordered by Position. The constructor starts the list empty, so rules can
 * be added without a null check.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class ColorRulesConfiguration
    {
        public List<ColorRuleConfiguration> ColorRules { get; set; }

        public string DefaultColor { get; set; }

        public ColorRulesConfiguration()
        {
            ColorRules = new List<ColorRuleConfiguration>();
        }
    }

    public class ColorRuleConfiguration
    {
        public string RuleName { get; set; }
        public string Colour { get; set; }
        public string FirstValue { get; set; }
        public string Func { get; set; }
        public string SecondValue { get; set; }
        public int Position { get; set; }
    }
}
