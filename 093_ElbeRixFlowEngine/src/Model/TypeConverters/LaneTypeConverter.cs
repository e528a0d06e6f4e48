/*
 * Converts lanes to and from JSON under version tag 1, storing the mode as its enum name, the
 * identity as a GUID string and the offline datasets as a list of known objects. FromJson
 * constructs the Lane from mode and identity first, then adds each dataset through
 * AddOfflineDataset.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class LaneTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string MODE_NAME = "m";
        private const string IDENTITY_NAME = "i";
        private const string OFFLINE_DATASETS_NAME = "o";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // Enum.Parse here is case-sensitive and throws for a name that is not a LaneMode
            // member. Renaming a LaneMode member therefore makes lanes written under the old name
            // unreadable.
            var mode = (LaneMode) Enum.Parse(typeof(LaneMode), reader.ReadStringProperty(MODE_NAME));
            var identity = Guid.Parse(reader.ReadStringProperty(IDENTITY_NAME));
            var lane = new Lane(mode, identity);
            var offlineDatasets = await reader.ReadManyKnown<OfflineDataset>(OFFLINE_DATASETS_NAME, context);

            foreach (var offlineDataset in offlineDatasets)
            {
                lane.AddOfflineDataset(offlineDataset);
            }

            return lane;
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var lane = (Lane) canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(MODE_NAME, lane.Mode.ToString());
            writer.WriteStringProperty(IDENTITY_NAME, lane.Identity.ToString());
            await writer.WriteManyKnownAsync(OFFLINE_DATASETS_NAME, lane.OfflineDatasets, context);
        }
    }
}
