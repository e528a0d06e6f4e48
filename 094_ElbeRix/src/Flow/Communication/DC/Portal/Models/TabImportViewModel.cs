/*
 * Holds imported data text with a string-to-string map of connectors, not initialised here.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class TabImportViewModel
	{
		public String Data { get; set; }

		public Dictionary<String, String> Connectors { get; set; }
	}
}
