/*
 * Converts log point queue items, holding process identity, workflow identity, a log point and a
 * text, to and from JSON. ToJson always writes version 2. FromJson accepts version 1, which has no
 * text and gets an empty SharedMultilanguageString, and version 2, which reads the text as well;
 * any other tag throws NotImplementedException.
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
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue.TypeConverters
{
    public class LogPointQueueItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;

        private const string PROCESS_IDENTITY_NAME = "pi";
        private const string WORKFLOW_IDENTITY_NAME = "wi";
        private const string LOG_POINT_NAME = "l";
        private const string TEXT_NAME = "t";

        #region Serialization

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            if (version == 1)
            {
                var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
                var workflowIdentity = reader.ReadGuidProperty(WORKFLOW_IDENTITY_NAME);
                // The log point is a nested serialized object, so its own converter reads it with
                // the same packing context.
                var logPoint = reader.ReadSerializedObject<SharedLogPoint>(LOG_POINT_NAME, context);

                return new ValueTask<ITypeConvertable>(new LogPointQueueItem(processIdentity, workflowIdentity, logPoint, new SharedMultilanguageString()));
            }
            else if (version == 2)
            {
                var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
                var workflowIdentity = reader.ReadGuidProperty(WORKFLOW_IDENTITY_NAME);
                var logPoint = reader.ReadSerializedObject<SharedLogPoint>(LOG_POINT_NAME, context);
                // The text property is read only for version 2; version 1 entries get the empty
                // text above.
                var text = reader.ReadSerializedObject<SharedMultilanguageString>(TEXT_NAME, context);

                return new ValueTask<ITypeConvertable>(new LogPointQueueItem(processIdentity, workflowIdentity, logPoint, text));
            }

            throw new NotImplementedException($"Unknown version {version}");
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // Throws InvalidCastException when the value is not a LogPointQueueItem.
            var wrappedText = (LogPointQueueItem)canBeParsed;

            writer.WriteVersionTag(VERSION);

            // Every field read by the version 2 branch of FromJson is written here under the same
            // names.
            writer.WriteGuidProperty(PROCESS_IDENTITY_NAME, wrappedText.ProcessIdentity);
            writer.WriteGuidProperty(WORKFLOW_IDENTITY_NAME, wrappedText.WorkflowIdentity);
            writer.WriteSerializedObject(LOG_POINT_NAME, wrappedText.LogPoint, context);
            writer.WriteSerializedObject(TEXT_NAME, wrappedText.Text, context);

            return default;
        }

        #endregion
    }
}
