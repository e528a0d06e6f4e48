/*
 * Converts one user step exit to and from JSON as flat properties after a version tag: its text,
 * its index as a string, and the default and always-enabled flags. Unlike the step-instance
 * converters, it has no parent block and does not look up a workflow. Both methods complete
 * synchronously.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Threading.Tasks;
    using Framework.Serialization.Manual;
    using Framework.Serialization;

    public class UserStepExitTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TEXT_PROPERTY_NAME = "t";
        private const string INDEX_PROPERTY_NAME = "i";
        private const string IS_DEFAULT_PROPERTY_NAME = "d";
        private const string ALWAYS_ENABLED_EXIT_PROPERTY_NAME = "a";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var text = reader.ReadStringProperty(TEXT_PROPERTY_NAME);
            // The parse result is discarded. Text that is not an integer leaves index at 0, so "x"
            // reads as 0, while "-1" reads as -1.
            var _ = int.TryParse(reader.ReadStringProperty(INDEX_PROPERTY_NAME), out var index);
            var isDefault = reader.ReadBoolProperty(IS_DEFAULT_PROPERTY_NAME);
            var isAlwaysEnabled = reader.ReadBoolProperty(ALWAYS_ENABLED_EXIT_PROPERTY_NAME);
            return new ValueTask<ITypeConvertable>(new UserStepExit(text, index, isDefault, isAlwaysEnabled));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var exit = (UserStepExit)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(TEXT_PROPERTY_NAME, exit.Text);
            // The index is stored as text. A stored -1 comes back as -1, which
            // UserStepInstanceTypeConverter checks when it decides whether to renumber exits.
            writer.WriteStringProperty(INDEX_PROPERTY_NAME, exit.Index.ToString());
            writer.WriteBoolProperty(IS_DEFAULT_PROPERTY_NAME, exit.IsDefault);
            writer.WriteBoolProperty(ALWAYS_ENABLED_EXIT_PROPERTY_NAME, exit.IsAlwaysEnabled);

            return new ValueTask();
        }
    }
}
