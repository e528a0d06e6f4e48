using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElbeRix.Coding;

namespace ElbeRix.Coding.FeatureFlags
{
    /// <summary>
    /// Collection of flow features.
    /// NOTE: There is some messy code in here related to building feature flags for Windows CE because of version.
    /// If and when we switch to .NET 6.0 it should be able to be removed.
    /// </summary>
    public class FeatureSet
    {
        const string FEATURE_FLAG_RESOURCE_NAME = "ElbeRix.Coding.FeatureFlags.Features.txt";

        /// <summary>
        /// This is for CE and can probably be deprecated when CE goes away.
        /// It's a workaround due to how embedded resources work with the .NET framework.
        /// We copy the resource into the project's base directory because of it's relative path there but are unable to access it 
        /// via the project base path after build.  A .NET 6.0 upgrade will probably fix this.
        /// </summary>
        const string FEATURE_FLAG_RESOURCE_NAME_FOR_CE = "ElbeRix.Flow.Flow6WinCEClassLibrary.Flow6.ElbeRix.Coding.FeatureFlags.Features.txt";

        readonly HashSet<FlowFeature> _features;

        /// <summary>
        /// Features for the local assembly.
        /// The features enabled for the local assembly are specified in a resource.
        /// In Flow Designer, it's the resource for the Design assembly.
        /// In the Flow Engine, it's the resource for the Management Console.
        /// In Flow Execution Server, it's the resource for the service host.
        /// </summary>
        public static FeatureSet Local { get; private set; }

        /// <summary>
        /// A set of features as read from the resource stream for the current assembly.
        /// </summary>
        static FeatureSet()
        {
            // Resolved once per process; every later read of Local sees this set, so changing the
            // resource needs a restart.
            var currentAssembly = typeof(FeatureSet).GetTypeInfo().Assembly;

            var name = FEATURE_FLAG_RESOURCE_NAME;

            /**
             * If there's a CE-specific-resource present, use that instead.
             * This is a step towards supporting features in CE, but may still need tweaking.
             */
            if (currentAssembly.GetManifestResourceNames().ToList().Contains(FEATURE_FLAG_RESOURCE_NAME_FOR_CE))
            {
                // The CE-named resource wins whenever it is embedded, even if the standard one is
                // also present.
                name = FEATURE_FLAG_RESOURCE_NAME_FOR_CE;
            }

            // GetManifestResourceStream returns null when neither name is embedded, and the
            // StreamReader constructor then throws inside the static constructor.
            using (var resourceStream = currentAssembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(resourceStream))
            {
                var resourceData = reader.ReadToEnd();
                // An empty resource yields an empty set, not a failure.
                Local = FromString(resourceData);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="features">Enabled features in this set</param>
        FeatureSet(IEnumerable<FlowFeature> features)
        {
            // Copying into a HashSet drops duplicates, so "A,a,A" holds one feature.
            _features = new HashSet<FlowFeature>(features);
        }

        /// <summary>
        /// Check if this FeatureSet contains the specified feature.
        /// </summary>
        /// <param name="feature">Feature to check.</param>
        /// <returns></returns>
        public bool HasFeature(FlowFeature feature)
        {
            return _features.Contains(feature);
        }

        /// <summary>
        /// Get a new FeatureSet instance from a comma-separated string.
        /// </summary>
        /// <param name="data">Comma-separated string identifying enabled features.</param>
        /// <returns></returns>
        public static FeatureSet FromString(string data)
        {
            // Null is treated like an empty string, which gives a set with no features.
            data = data ?? "";

            var dataFeatures = data.Split(',');

            // Each entry is trimmed before parsing, so " Foo , bar" enables Foo and Bar; unknown
            // names and blank entries are skipped silently.
            var features = from c in dataFeatures
                           select TryParseFeatureOrNull(c.Trim()) into f
                           where f != null
                           select f.Value;

            return new FeatureSet(features);
        }

        /// <summary>
        /// Get string presentation of this feature set.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => string.Join(",", _features.Select(f => f.ToString()).ToList());

        /// <summary>
        /// Get string presentations of the feature flags in this set.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetFeatures() => _features.Select(f => f.ToString());

        /// <summary>
        /// Get FlowFeatures from this instance.
        /// </summary>
        /// <returns></returns>
        public HashSet<FlowFeature> GetFeatureFlags()
        {
            // Returns the live internal set, so a caller's changes alter HasFeature results for
            // this instance, including Local.
            return _features;
        }

        /// <summary>
        /// Get the feature value if it's parseable, othwerwise return null.
        /// </summary>
        /// <param name="featureString">String to parse into a FlowFeature</param>
        /// <returns></returns>
        static FlowFeature? TryParseFeatureOrNull(string featureString)
        {
            try
            {
                // Case is ignored; numeric strings also parse, even when no named member has that
                // value.
                return (FlowFeature)Enum.Parse(typeof(FlowFeature), featureString, ignoreCase: true);
            }
            catch
            {
                // Any parse failure is swallowed here so that one bad entry cannot stop the whole
                // list from loading.
                return null;
            }
        }
    }
}
