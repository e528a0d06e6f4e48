/*
 * Converts a subworkflow errand blurb (a key, a value and a darker theme color) to and from
 * version 1 JSON. There is no parent block, so these three strings are the whole object.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SubworkflowErrandBlurbTypeConverter : IJsonTypeConverter
    {
        private const String KEY_NAME = "k";
        private const String VALUE_NAME = "v";
        private const String DARKER_THEME_COLOR_NAME = "d";

        private const Int32 VERSION = 1;

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // The constructor arguments are read first and the object initializer runs after
            // construction. So the darker theme color is read last, matching the order ToJson
            // writes.
            return new ValueTask<ITypeConvertable>(new SubworkflowErrandBlurb(
                reader.ReadStringProperty(KEY_NAME), 
                reader.ReadStringProperty(VALUE_NAME))
            {
                DarkerThemeColor = reader.ReadStringProperty(DARKER_THEME_COLOR_NAME)
            });
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var blurb = (SubworkflowErrandBlurb)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(KEY_NAME, blurb.Key);
            writer.WriteStringProperty(VALUE_NAME, blurb.Value);
            writer.WriteStringProperty(DARKER_THEME_COLOR_NAME, blurb.DarkerThemeColor);
            return new ValueTask();
        }
    }
}
