/*
 * Follows the colour rules' pattern with a DefaultIcon and an icon list that the constructor
 * starts empty. Each icon carries a FirstValue/Func/SecondValue condition and is ordered by
 * Position.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class IconsConfiguration
    {
        public List<IconConfiguration> Icons { get; set; }

        public string DefaultIcon { get; set; }

        public IconsConfiguration()
        {
            Icons = new List<IconConfiguration>();
        }
    }

    public class IconConfiguration
    {
        public string Icon { get; set; }

        public string FirstValue { get; set; }

        public string Func { get; set; }

        public string SecondValue { get; set; }

        public int Position { get; set; }
    }
}
