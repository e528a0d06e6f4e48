/*
 * Converts historical queue items, holding process identity, text and timestamp, to and from JSON.
 * ToJson always writes version 2; FromJson reads the timestamp only for tags above 1 and gives
 * older items DateTime.MinValue.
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
    public class HistoricalQueueItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;

        private const string PROCESS_IDENTITY_NAME = "pi";
        private const string TEXT_NAME = "t";
        private const string TIMESTAMP_NAME = "ts";

        #region Serialization

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
            // The text is a nested serialized object read with the caller's packing context.
            var wrappedText = reader.ReadSerializedObject<SharedMultilanguageString>(TEXT_NAME, context);

            var item = new HistoricalQueueItem(
                processIdentity,
                wrappedText,
                version > 1 ? DateTime.Parse(reader.ReadStringProperty(TIMESTAMP_NAME), CultureInfo.InvariantCulture) : DateTime.MinValue);

            return new ValueTask<ITypeConvertable>(item);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var wrappedText = (HistoricalQueueItem)canBeParsed;

            writer.WriteVersionTag(VERSION);

            writer.WriteGuidProperty(PROCESS_IDENTITY_NAME, wrappedText.ProcessIdentity);
            writer.WriteSerializedObject(TEXT_NAME, wrappedText.Text, context);
            // The invariant general format keeps only whole seconds, so sub-second parts and
            // DateTimeKind do not survive a round trip.
            writer.WriteStringProperty(TIMESTAMP_NAME, wrappedText.Timestamp.ToString(CultureInfo.InvariantCulture));

            return default;
        }

        #endregion
    }
}
