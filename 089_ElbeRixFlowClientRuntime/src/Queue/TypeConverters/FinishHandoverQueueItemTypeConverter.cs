/*
 * Converts finish-handover queue items to and from JSON. Writing always produces version 2 with
 * handover identity, finished time and text. Reading accepts version 1, which has no text and gets
 * an empty one, and version 2, and throws NotSupportedException for any other tag.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue.TypeConverters
{
    public class FinishHandoverQueueItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;

        private const string HANDOVER_IDENTITY_NAME = "h";
        private const string FINISHED_NAME = "f";
        private const string TEXT_NAME = "t";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            if (version == 1)
            {
                var handoverIdentity = reader.ReadGuidProperty(HANDOVER_IDENTITY_NAME);
                // The finished time is an invariant-culture string in the general format, which
                // keeps only whole seconds and no DateTimeKind, so the value read can be up to a
                // second earlier than the one written.
                var finished = DateTime.Parse(reader.ReadStringProperty(FINISHED_NAME), CultureInfo.InvariantCulture);

                return new ValueTask<ITypeConvertable>(new FinishHandoverQueueItem(handoverIdentity, new SharedMultilanguageString())
                {
                    Finished = finished,
                });
            }
            else if (version == VERSION)
            {
                var handoverIdentity = reader.ReadGuidProperty(HANDOVER_IDENTITY_NAME);
                var finished = DateTime.Parse(reader.ReadStringProperty(FINISHED_NAME), CultureInfo.InvariantCulture);
                var text = reader.ReadSerializedObject<SharedMultilanguageString>(TEXT_NAME, context);

                // Finished is set through the initializer because the constructor takes only
                // identity and text.
                return new ValueTask<ITypeConvertable>(new FinishHandoverQueueItem(handoverIdentity, text)
                {
                    Finished = finished,
                });
            }

            throw new NotSupportedException($"Unsupported version {version}");
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var instance = (FinishHandoverQueueItem)canBeParsed;

            writer.WriteVersionTag(VERSION);

            writer.WriteGuidProperty(HANDOVER_IDENTITY_NAME, instance.HandoverIdentity);
            // Has to stay parseable by the DateTime.Parse calls in FromJson, so the culture used
            // here and there must match.
            writer.WriteStringProperty(FINISHED_NAME, instance.Finished.ToString(CultureInfo.InvariantCulture));
            writer.WriteSerializedObject(TEXT_NAME, instance.Text, context);

            return default;
        }
    }
}
