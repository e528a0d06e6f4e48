/*
 * Converts start-process queue items to and from JSON. ToJson always writes version 3 with all
 * fields. FromJson reads process identity, workflow version and last error for every version, the
 * timestamp only from version 2 and the text only from version 3. Older entries get
 * DateTime.MinValue and an empty text in place of the missing fields.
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
    public class StartProcessQueueItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 3;

        private const string PROCESS_IDENTITY_NAME = "p";
        private const string WORKFLOW_VERSION_NAME = "w";
        private const string LAST_ERROR_NAME = "l";
        private const string TIMESTAMP_NAME = "t";
        private const string TEXT_NAME = "tx";

        #region Serialization

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
            var workflowVersion = reader.ReadGuidProperty(WORKFLOW_VERSION_NAME);
            var lastError = reader.ReadStringProperty(LAST_ERROR_NAME);
            // For example, tag 2 gives a parsed timestamp and an empty text, and tag 1 gives
            // DateTime.MinValue and an empty text; tags above 3 are read like 3.
            var timestamp = version > 1 
                ? DateTime.Parse(reader.ReadStringProperty(TIMESTAMP_NAME), CultureInfo.InvariantCulture) 
                : DateTime.MinValue;
            var text = version > 2
                ? reader.ReadSerializedObject<SharedMultilanguageString>(TEXT_NAME, context)
                : new SharedMultilanguageString();

            var item = new StartProcessQueueItem(processIdentity, workflowVersion, timestamp, text)
            {
                LastError = lastError,
            };

            return new ValueTask<ITypeConvertable>(item);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException for any other type.
            var wrappedText = (StartProcessQueueItem)canBeParsed;

            writer.WriteVersionTag(VERSION);

            writer.WriteGuidProperty(PROCESS_IDENTITY_NAME, wrappedText.ProcessIdentity);
            writer.WriteGuidProperty(WORKFLOW_VERSION_NAME, wrappedText.WorkflowVersion);
            writer.WriteStringProperty(LAST_ERROR_NAME, wrappedText.LastError);
            // Invariant general format, so fractional seconds and DateTimeKind are not kept across
            // a round trip.
            writer.WriteStringProperty(TIMESTAMP_NAME, wrappedText.Timestamp.ToString(CultureInfo.InvariantCulture));
            writer.WriteSerializedObject(TEXT_NAME, wrappedText.Text, context);

            return default;
        }

        #endregion
    }
}
