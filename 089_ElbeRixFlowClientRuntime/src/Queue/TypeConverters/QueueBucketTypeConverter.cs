/*
 * Converts queue buckets to and from JSON: pending tasks, completed historical items, icon,
 * process identity, title, last modified time and help request data. AssertVersionTag accepts only
 * version 1. Reading needs the owning IRuntimeSessionQueue on the packing context, which
 * RuntimeSessionQueue pushes before its buckets are read.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue.TypeConverters
{
    public class QueueBucketTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string TASKS_NAME = "t";
        private const string COMPLETED_ITEMS_NAME = "c";
        private const string ICON_NAME = "i";
        private const string PROCESS_IDENTITY_NAME = "p";
        private const string TITLE_NAME = "ti";
        private const string LAST_MODIFIED_NAME = "l";
        private const string HAS_HELP_REQUEST_NAME = "h";
        private const string HELP_REQUEST_STATUS_NAME = "hrs";
        private const string HELP_REQUEST_COMMENT = "hrc";

        #region ITypeConverter

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var queue = context.Peek<IRuntimeSessionQueue>();
            // Pending tasks use ReadMany because they can be of different QueueItem types, each
            // handled by its own converter; completed items are all HistoricalQueueItem and use
            // ReadManyKnown.
            var tasks = await reader.ReadMany<QueueItem>(TASKS_NAME, context);
            var completedItems = await reader.ReadManyKnown<HistoricalQueueItem>(COMPLETED_ITEMS_NAME, context);
            var iconString = reader.ReadStringProperty(ICON_NAME);
            var processIdentity = reader.ReadGuidProperty(PROCESS_IDENTITY_NAME);
            var title = reader.ReadStringProperty(TITLE_NAME);
            // Last modified time uses the invariant culture, matching the ToJson format, so it
            // parses the same whatever the machine culture.
            var lastModified = DateTime.Parse(reader.ReadStringProperty(LAST_MODIFIED_NAME), CultureInfo.InvariantCulture);
            var hasHelpRequest = reader.ReadBoolProperty(HAS_HELP_REQUEST_NAME);
            // The help request status is stored as its enum name and parsed ignoring case; an
            // unknown name makes Enum.Parse throw.
            var helpRequestStatus = (SharedHelpRequestStatus)Enum.Parse(typeof(SharedHelpRequestStatus), reader.ReadStringProperty(HELP_REQUEST_STATUS_NAME), true);
            var helpRequestComment = reader.ReadStringProperty(HELP_REQUEST_COMMENT);

            return new QueueBucket(queue, tasks, completedItems, iconString, processIdentity, title, lastModified, hasHelpRequest, helpRequestStatus, helpRequestComment);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var queueBucket = (QueueBucket)canBeParsed;

            writer.WriteVersionTag(VERSION);

            // The Cast to ITypeConvertable lets each task be written by its own converter,
            // mirroring ReadMany on the read side.
            await writer.WriteMany(TASKS_NAME, queueBucket.GetTasks().Cast<ITypeConvertable>(), context);
            await writer.WriteManyKnownAsync(COMPLETED_ITEMS_NAME, queueBucket.GetCompletedItems(), context);
            writer.WriteStringProperty(ICON_NAME, queueBucket.IconString);
            writer.WriteGuidProperty(PROCESS_IDENTITY_NAME, queueBucket.ProcessIdentity);
            writer.WriteStringProperty(TITLE_NAME, queueBucket.Title);
            writer.WriteStringProperty(LAST_MODIFIED_NAME, queueBucket.LastModified.ToString(CultureInfo.InvariantCulture));
            writer.WriteBoolProperty(HAS_HELP_REQUEST_NAME, queueBucket.HasHelpRequest);
            // ToString stores the enum name, not its number, so renaming an enum member stops
            // older entries from parsing.
            writer.WriteStringProperty(HELP_REQUEST_STATUS_NAME, queueBucket.HelpRequestStatus.ToString());
            writer.WriteStringProperty(HELP_REQUEST_COMMENT, queueBucket.HelpRequestComment);
        }

        #endregion
    }
}
