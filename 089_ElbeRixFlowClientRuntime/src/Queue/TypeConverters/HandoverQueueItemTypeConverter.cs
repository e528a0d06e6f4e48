/*
 * Converts handover queue items to and from JSON under short property names. ToJson always writes
 * version 2, which adds the timestamp. FromJson reads the common fields for any version and reads
 * the timestamp only when the tag is above 1, so version 1 items get DateTime.MinValue. No version
 * tag is rejected here.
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
    public class HandoverQueueItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;

        private const string LAST_ERROR_NAME = "le";
        private const string ALREADY_TAKEN_NAME = "at";
        private const string EXECUTION_GROUP_KEY_NAME = "eg";
        private const string EXECUTION_IDENTITY_NAME = "ei";
        private const string PROCESS_IDENTITY_NAME = "pi";
        private const string HANDOVER_IDENTITY_NAME = "hi";
        private const string TITLE_NAME = "t";
        private const string TASK_NAME_NAME = "m";
        private const string TIMESTAMP_NAME = "ts";

        #region Serialization

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            var lastError = reader.ReadStringProperty(LAST_ERROR_NAME);
            var alreadyTaken = reader.ReadBoolProperty(ALREADY_TAKEN_NAME);
            var executionGroupKeyString = reader.ReadStringProperty(EXECUTION_GROUP_KEY_NAME);
            var hasExecutionGroupKey = alreadyTaken;
            // The execution group key is stored as its string form or as null; null reads back as
            // a null Guid?, anything else must be a valid Guid or Guid.Parse throws.
            Guid? executionGroupKey = executionGroupKeyString == null ? default(Guid?) : Guid.Parse(executionGroupKeyString);
            var executionIdentity = reader.ReadGuidProperty(EXECUTION_IDENTITY_NAME);
            var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
            var handoverIdentity = reader.ReadGuidProperty(HANDOVER_IDENTITY_NAME);
            // Title and task name are nested serialized objects read with the same packing
            // context.
            var title = reader.ReadSerializedObject<SharedMultilanguageString>(TITLE_NAME, context);
            var multilanguageTaskName = reader.ReadSerializedObject<SharedMultilanguageString>(TASK_NAME_NAME, context);

            var item = new HandoverQueueItem(
                lastError,
                hasExecutionGroupKey,
                executionGroupKey,
                executionIdentity,
                processIdentity,
                handoverIdentity,
                title,
                multilanguageTaskName,
                version > 1 ? DateTime.Parse(reader.ReadStringProperty(TIMESTAMP_NAME), CultureInfo.InvariantCulture) : DateTime.MinValue);

            return new ValueTask<ITypeConvertable>(item);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if another convertable type is passed.
            var wrappedText = (HandoverQueueItem)canBeParsed;

            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(LAST_ERROR_NAME, wrappedText.LastError);
            writer.WriteBoolProperty(ALREADY_TAKEN_NAME, wrappedText.AlreadyTaken);
            writer.WriteStringProperty(EXECUTION_GROUP_KEY_NAME, wrappedText.ExecutionGroupKey?.ToString());
            writer.WriteGuidProperty(EXECUTION_IDENTITY_NAME, wrappedText.ExecutionIdentity);
            writer.WriteGuidProperty(PROCESS_IDENTITY_NAME, wrappedText.ProcessIdentity);
            writer.WriteGuidProperty(HANDOVER_IDENTITY_NAME, wrappedText.HandoverIdentity);
            writer.WriteSerializedObject(TITLE_NAME, wrappedText.Title, context);
            writer.WriteSerializedObject(TASK_NAME_NAME, wrappedText.MultilanguageTaskName, context);
            // Invariant general format, so fractional seconds and DateTimeKind are lost on the
            // round trip through FromJson.
            writer.WriteStringProperty(TIMESTAMP_NAME, wrappedText.Timestamp.ToString(CultureInfo.InvariantCulture));

            return default;
        }

        #endregion
    }
}
