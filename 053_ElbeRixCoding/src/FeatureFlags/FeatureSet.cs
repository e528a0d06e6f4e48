/*
 * Loads the enabled feature flags once, in the static constructor, from a comma-separated text
 * resource embedded in the assembly, and exposes them as Local. FromString can build other sets
 * from any string. Parsing splits on commas, trims each entry and silently drops entries that do
 * not parse as a FlowFeature. The entries are held in a HashSet, so repeated names collapse to
 * one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Coding.FeatureFlags
{
    public class FeatureSet
    {
        private const string FEATURE_FLAG_RESOURCE_NAME = "ElbeRix.Coding.FeatureFlags.Features.txt";
        private const string FEATURE_FLAG_RESOURCE_NAME_FOR_CE = "ElbeRix.Flow.Flow6WinCEClassLibrary.Flow6." + FEATURE_FLAG_RESOURCE_NAME;

        private readonly HashSet<FlowFeature> _features;

        static FeatureSet()
        {
            var myAssembly = typeof(FeatureSet).GetTypeInfo().Assembly;

            string resourceToLoad = FEATURE_FLAG_RESOURCE_NAME;

            // Uses the resource with the longer prefixed name when the assembly embeds it, and the
            // plain name otherwise.
            if (myAssembly.GetManifestResourceNames().ToList().Contains(FEATURE_FLAG_RESOURCE_NAME_FOR_CE))
                resourceToLoad = FEATURE_FLAG_RESOURCE_NAME_FOR_CE;
            
            // If no resource has the chosen name, the stream is null and the StreamReader
            // constructor throws, so the type fails to initialise.
            using (var stream = myAssembly.GetManifestResourceStream(resourceToLoad))
            using (var reader = new StreamReader(stream))
            {
                Local = FromString(reader.ReadToEnd());
            }
        }

        public static FeatureSet Local { get; private set; }

        public bool HasFeature(FlowFeature feature)
        {
            return _features.Contains(feature);
        }

        public static FeatureSet FromString(string data)
        {
            data = data ?? ""; // normalize null to empty string
            // An empty or null string yields one empty entry, which fails to parse, so the result
            // is an empty set; " LogoType, Bogus,LogoType" gives {LogoType}.
            return new FeatureSet(data.Split(',')
                .Select(c => TryParseFeatureOrNull(c.Trim()))
                .Where(f => f.HasValue)
                .Select(f => f.Value));
        }

        public override string ToString()
        {
            return string.Join(",", _features.Select(f => f.ToString()).ToList());
        }

        public IEnumerable<string> GetFeatures()
        {
            return _features.Select(f => f.ToString());
        }

        /// <summary>
        /// Returns the internal set itself, so changes a caller makes to it alter this instance.
        /// </summary>
        public HashSet<FlowFeature> GetFeatureFlags() {
            return _features;
        }

        private FeatureSet(IEnumerable<FlowFeature> features)
        {
            _features = new HashSet<FlowFeature>(features);
        }

        private static FlowFeature? TryParseFeatureOrNull(string featureString)
        {
            try
            {
                FlowFeature result;
                // This overload is case-sensitive, and a numeric string parses even when no member
                // has that value.
                return System.Enum.TryParse(featureString, out result) ? result : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
