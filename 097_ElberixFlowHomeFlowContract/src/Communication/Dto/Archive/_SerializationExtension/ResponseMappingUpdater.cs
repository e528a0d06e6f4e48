/*
 * Rewrites the type names used as keys in a request's response mapping from old namespace
 * spellings to the current contract namespaces, keeping each value. The request upgrade extensions
 * call UpdateResponseMapping on the mapping they carry over.
 */
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public class ResponseMappingUpdater
    {
        /// <summary>
        /// Returns a new dictionary and leaves the input unchanged. A null input throws, because it
        /// is enumerated.
        /// </summary>
        public static Dictionary<string, int> UpdateResponseMapping(Dictionary<string, int> responseMapping)
        {
            Dictionary<string, int> newDictionary = new Dictionary<string, int>();

            foreach (var kvp in responseMapping)
            {
                string newKey = UpdateResponseMappingKey(kvp.Key);
                // The indexer is used instead of Add, so two old keys that map to the same new key
                // do not throw, and only the one enumerated later keeps its value. For example,
                // "ElbeRix.Flow.Home.Communication.DC.X" and
                // "Elberix.FlowHome.Flow.Contract.Communication.Dto.X" both become the latter.
                newDictionary[newKey] = kvp.Value;
            }
            return newDictionary;
        }

        /// <summary>
        /// A key matching no pattern comes back unchanged. The last pattern covers the other old
        /// spelling, so "Elberix.Flow.Home.Communication.X" becomes
        /// "Elberix.FlowHome.Flow.Contract.Communication.X".
        /// </summary>
        private static string UpdateResponseMappingKey(string responseMappingKey)
        {
            // The replacements are ordinal and case-sensitive, so the "ElbeRix" and "Elberix"
            // spellings are handled separately. For example,
            // "ElbeRix.Flow.Home.Communication.DC.License.Flow.X" becomes
            // "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow.X". Because each
            // result no longer contains the old prefix, the later, shorter patterns do not rewrite
            // it again.
            return responseMappingKey
                .Replace("ElbeRix.Flow.Home.Communication.DC.CrashReport", "Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport")
                .Replace("ElbeRix.Flow.Home.Communication.DC.CustomerInstallation", "Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License.Authenticator", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Authenticator")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License.Common", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Common")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License.Content", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License.Flow", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License.Office", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office")
                .Replace("ElbeRix.Flow.Home.Communication.DC.License", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License")
                .Replace("ElbeRix.Flow.Home.Communication.DC.PineCode", "Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode")
                .Replace("ElbeRix.Flow.Home.Communication.DC", "Elberix.FlowHome.Flow.Contract.Communication.Dto")
                .Replace("Elberix.Flow.Home.Communication", "Elberix.FlowHome.Flow.Contract.Communication");
        }
    }
}
