/*
 * Reads and writes the fields common to errands as a nested section under version tag 1: the
 * errand's text, its list of sub-workflow blurbs and an optional result record. It is not a type
 * converter itself. The errand converters call it through ReadParentAsync and WriteParentAsync.
 * Reading returns an ErrandContainer, which they pass into their own containers.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing <see cref="Errand" /> objects from a JSON representation.
    /// </summary>
    public class ErrandAbstractConverter
    {
        /// <summary>
        /// Version 1 of this converter.
        /// </summary>
        private const int VERSION = 1;

        // Fields
        private const string TEXT_PROPERTY_NAME = "t";
        private const string BLURBS_PROPERTY_NAME = "b";
        private const string RESULT_PROPERTY_NAME = "r";

        /// <inherit />
        public async ValueTask<ErrandContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            // A tag other than 1 fails here, before the text is read.
            reader.AssertVersionTag(VERSION);

            var text = reader.ReadStringProperty(TEXT_PROPERTY_NAME);
            var blurbs = await reader.ReadManyKnown<SubworkflowErrandBlurb>(BLURBS_PROPERTY_NAME, context);
            var result = await reader.ReadKnownObject<RecordTrinket>(RESULT_PROPERTY_NAME, context);

            return new ErrandContainer(text, blurbs, result);
        }

        /// <inherit />
        public async ValueTask ToJson(Errand errand, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(TEXT_PROPERTY_NAME, errand.Text);
            await writer.WriteManyKnownAsync(BLURBS_PROPERTY_NAME, errand.Blurbs, context);
            // The result comes from ResultOrNull, so an errand without a result is written through
            // the same known-object call as one that has a result, and FromJson reads it back with
            // ReadKnownObject.
            await writer.WriteKnownObjectAsync(RESULT_PROPERTY_NAME, errand.ResultOrNull, context);
        }
    }
}
