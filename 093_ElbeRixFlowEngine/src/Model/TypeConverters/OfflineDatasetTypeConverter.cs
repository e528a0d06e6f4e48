/*
 * Converts an OfflineDataset to and from JSON as a version tag plus two string properties: its
 * name and its suitcase identity, a Guid stored in its ToString form.
 */
using ElbeRix.Framework.Serialization;
using System;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class OfflineDatasetTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string NAME_NAME = "n";
        private const string SUITCASE_IDENTITY_NAME = "s";

        #endregion

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Guid.Parse turns the stored text back into the identity; null text throws
            // ArgumentNullException and malformed text throws FormatException.
            return new ValueTask<ITypeConvertable>(new OfflineDataset(reader.ReadStringProperty(NAME_NAME), Guid.Parse(reader.ReadStringProperty(SUITCASE_IDENTITY_NAME))));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            OfflineDataset offlineDataset = (OfflineDataset)canBeParsed;
            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(NAME_NAME, offlineDataset.Name);
            writer.WriteStringProperty(SUITCASE_IDENTITY_NAME, offlineDataset.SuitcaseIdentity.ToString());

            // Nothing is awaited, so a completed ValueTask is returned directly and the method
            // does not need to be async.
            return new ValueTask();
        }
    }
}
