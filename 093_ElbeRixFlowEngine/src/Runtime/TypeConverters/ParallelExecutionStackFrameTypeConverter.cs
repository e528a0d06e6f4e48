/*
 * Converts a ParallelExecutionStack.Frame to and from JSON as a string array of execution GUIDs
 * plus the frame's own GUID, with no version tag.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class ParallelExecutionStackFrameTypeConverter : IJsonTypeConverter
    {
        private const string EXECUTION_IDENTITIES_NAME = "e";
        private const string IDENTITY_NAME = "i";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Select is lazy, so Guid.Parse runs only when the sequence is enumerated, either in
            // the Frame constructor or later. A malformed string then throws FormatException at
            // that point.
            return new ValueTask<ITypeConvertable>(new ParallelExecutionStack.Frame(reader.ReadStringArrayProperty(EXECUTION_IDENTITIES_NAME).Select(Guid.Parse),
                              reader.ReadGuidProperty(IDENTITY_NAME)));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (ParallelExecutionStack.Frame)canBeParsed;

            writer.WriteStringArrayProperty(EXECUTION_IDENTITIES_NAME, t.ExecutionIdentities.Select(i => i.ToString()).ToArray());
            writer.WriteGuidProperty(IDENTITY_NAME, t.Identity);

            return new ValueTask();
        }
    }
}
