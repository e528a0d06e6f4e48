/*
 * Mirror of SharedConnectorTaskUI with the same properties, plus conversions in both directions.
 * Each conversion copies every property one to one and converts AdditionalFiles recursively, so a
 * tree of files becomes a tree of the other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Connector
{
    public class SharedConnectorUiCache
    {
        public string FileName { get; set; }
        public bool IsCompressed { get; set; }
        public string Version { get; set; }
        public string EditorName { get; set; }
        public string EditorVersion { get; set; }
        public string EditorAssemblyName { get; set; }
        public string EditorAssemblyVersion { get; set; }
        public Dictionary<string,string> Settings { get; set; }
        public SharedConnectorUiCache[] AdditionalFiles { get; set; }

        /// <summary>
        /// A null argument throws as soon as its first property is read.
        /// </summary>
        public static SharedConnectorUiCache FromSharedConnectorTaskUI(SharedConnectorTaskUI sharedConnectorTaskUI)
        {
            return new SharedConnectorUiCache()
            {
                Version = sharedConnectorTaskUI.Version,
                IsCompressed = sharedConnectorTaskUI.IsCompressed,
                EditorName = sharedConnectorTaskUI.EditorName,
                EditorAssemblyName = sharedConnectorTaskUI.EditorAssemblyName,
                AdditionalFiles = sharedConnectorTaskUI.AdditionalFiles != null ? sharedConnectorTaskUI.AdditionalFiles.Select(s =>FromSharedConnectorTaskUI(s)).ToArray():Array.Empty<SharedConnectorUiCache>(),
                EditorAssemblyVersion = sharedConnectorTaskUI.EditorAssemblyVersion,
                Settings = sharedConnectorTaskUI.Settings,
                EditorVersion = sharedConnectorTaskUI.EditorVersion,
                FileName = sharedConnectorTaskUI.FileName
            };
        }

        public SharedConnectorTaskUI ToSharedConnectorTaskUI()
        {
            return new SharedConnectorTaskUI()
            {
                Version = Version,
                IsCompressed = IsCompressed,
                AdditionalFiles = AdditionalFiles!=null? AdditionalFiles.Select(s =>s.ToSharedConnectorTaskUI()).ToArray():Array.Empty<SharedConnectorTaskUI>(),
                EditorAssemblyName = EditorAssemblyName,
                EditorAssemblyVersion = EditorAssemblyVersion,
                EditorName = EditorName,
                EditorVersion = EditorVersion,
                FileName = FileName,
                Settings = Settings
            };
        }
    }
}
