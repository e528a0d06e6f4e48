/*
 * A connector whose api source is only for design time. Both configuration exports return null.
 * The nested source throws ProgrammerSanityException from Execute and when MetadataService is
 * read, so any runtime use of it fails at once.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
	public class GenericApiConnector : ApiConnectorBase
	{
		public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
		{
			// The configuration is ignored, and each call returns a new stateless source.
			return new GenericApiSource();
		}

		public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
		{
			return null;
		}

		public override Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
		{
			return null;
		}

		private class GenericApiSource : IApiSourceExtended
		{
			public Trinket Execute(OperationDescription operation, string username, string password,
				IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets,
				ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
			{
				throw new ProgrammerSanityException("This is supposed to be a design time class only");
			}

			/// <summary>
			/// The exception comes only when the property is read, so creating the source still
			/// succeeds.
			/// </summary>
			public IApiConnectorMetadataService MetadataService =>
				throw new ProgrammerSanityException("This is supposed to be a design time class only");
		}
	}
}
