/*
 * Holds one flag, labeled "Create/update connector", for REST connector generation.
 */
using System.ComponentModel;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Connector
{
	public class RestGeneration
	{
		[DisplayName("Create/update connector")]
		[FriendlyName("Create/update connector")]
		public bool GenerateConnector { get; set; }
	}
}
