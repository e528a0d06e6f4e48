/*
 * Describes a connector task UI file with its raw assembly bytes, versions and settings;
 * AdditionalFiles nests further entries of the same type.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedConnectorTaskUI
	{
		public string FileName { get; set; }

		/// <summary>
		/// Only a flag; the bytes in Assembly are not unpacked here.
		/// </summary>
		public bool IsCompressed { get; set; }

		public byte[] Assembly { get; set; }

		public string Version { get; set; }

		public string EditorName { get; set; }

		public string EditorVersion { get; set; }

		public string EditorAssemblyName { get; set; }

		public string EditorAssemblyVersion { get; set; }

		public Dictionary<string, string> Settings { get; set; }

		public SharedConnectorTaskUI[] AdditionalFiles { get; set; }
    }
}
