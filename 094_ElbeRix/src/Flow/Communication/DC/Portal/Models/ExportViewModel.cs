/*
 * Holds an export value with connector names and workflow ids, whose lists the constructor creates
 * empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class ExportViewModel
	{
		public String Value { get; set; }

		public List<String> Connectors { get; set; }

		public List<Guid> Workflows { get; set; }

		public ExportViewModel()
		{
			Connectors = new List<String>();
			Workflows = new List<Guid>();
		}
	}
}
