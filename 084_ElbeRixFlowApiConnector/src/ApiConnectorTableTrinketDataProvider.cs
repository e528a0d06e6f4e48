/*
 * Wraps an inner table data provider so that readers it hands out present the configured fields
 * rather than the inner table's own columns. FieldNames comes from the keys of the field mapping
 * dictionary, and GetReader wraps the inner reader in an ApiConnectorTableTrinketReader with the
 * same mappings, treasurer and table factory. Cardinality, random access, TrinketsAt and
 * FindTreasures are passed straight to the inner provider, without the mapping.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.ApiConnector
{
    class ApiConnectorTableTrinketDataProvider : ITableTrinketDataProvider
    {
        private readonly ITableTrinketDataProvider innerProvider;
        private readonly Dictionary<string, RuntimeConfiguration> fields;
        private readonly ITreasurer treasurer;
        private readonly ITableTrinketFactory tableFactory;

        public ApiConnectorTableTrinketDataProvider(ITableTrinketDataProvider innerProvider,
          Dictionary<string, RuntimeConfiguration> fields,
		ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            this.innerProvider = innerProvider;
            this.fields = fields;
            this.treasurer = treasurer;
            this.tableFactory = tableFactory;
        }

        /// <summary>
        /// Field order follows the enumeration order of the mapping dictionary, the same order the
        /// reader's Trinkets uses.
        /// </summary>
        public IEnumerable<string> FieldNames => fields.Keys;

        public ValueTask<int> GetCardinality()
        {
            return innerProvider.GetCardinality();
        }

        public async ValueTask<ITableTrinketReader> GetReader()
        {
            return new ApiConnectorTableTrinketReader(await innerProvider.GetReader(), fields, treasurer, tableFactory);
        }

        public bool SupportsRandomAccess()
        {
            return innerProvider.SupportsRandomAccess();
        }

        /// <summary>
        /// Index access is not mapped: it returns the inner provider's trinkets for that row as
        /// they are.
        /// </summary>
        public ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
        {
            return innerProvider.TrinketsAt(index);
        }

        public IAsyncEnumerable<Treasure> FindTreasures()
        {
            return innerProvider.FindTreasures();
        }
    }
}
