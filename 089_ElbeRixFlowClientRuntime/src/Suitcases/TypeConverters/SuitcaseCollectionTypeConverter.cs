using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;

using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Suitcases.TypeConverters
{
    /// <summary>
    /// Provides a simple type converter for Suitcases.  It serializes the suitcase instances and suitcase components, but not the 
    /// suitcase contents (these are serialized by the engine.)  This class reads and writes two serialized objects:
    /// 's' - A list of SharedSuitcase definitions
    /// 'i' -  A list of SharedSuitcaseInstance definitions for any suitcases that have been downloaded..
    ///</summary>
    public class SuitcaseCollectionTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// The version tag is written first and checked on read, so changing the layout needs a new
        /// version number.
        /// </summary>
        private const int VERSION = 1;
        private const string SUITCASES_NAME = "s";
        private const string INSTANCES_NAME = "i";

        /// <summary>
        /// Instances are read as a separate list and matched to suitcases by SuitcaseCollection.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var suitcases = reader.ReadSerializedObject<List<SharedSuitcase>>(SUITCASES_NAME, context);
            var instances = reader.ReadSerializedObject<List<SharedSuitcaseInstance>>(INSTANCES_NAME, context);
           
            return new ValueTask<ITypeConvertable>(new SuitcaseCollection(suitcases, instances, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var packed = (SuitcaseCollection)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteSerializedObject(SUITCASES_NAME, packed.Suitcases.Select(s => s.SharedSuitcase).ToList(), context);
            // Only suitcases that have downloaded contents write an instance, so the instance list
            // can be shorter than the suitcase list.
            writer.WriteSerializedObject(INSTANCES_NAME, packed.Suitcases.Where(s => s.HasContents).Select(s => s.ContentsOrNull.SharedSuitcaseInstance).ToList(), context);
            return new ValueTask();
        }
    }

}
