using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration.Model
{
	/// <summary>The outcome of validating a configuration: none of Errors means valid.</summary>
	public class ConfigurationValidationResults
	{
		public List<string> Errors { get; set; } = new List<string>();

		public List<string> Warnings { get; set; } = new List<string>();
	}

	/// <summary>The outcome of trying a configuration against the system it names.</summary>
	public class TestConnectionResults
	{
		public bool Success { get; set; }

		public string Message { get; set; }
	}
}
