/*
 * Runs a query through a configured database connector and reshapes the result table column by
 * column. GetData fetches the connector's settings and builds a data provider from them for the
 * given user. It executes the query and returns a dictionary from each column name to that
 * column's cells as strings, in row order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.Services.Connector;

namespace ElbeRix.Portal.PortletPlugin.Chart.Services
{
    public class ChartService
    {
        private readonly IConnectorService _connectorService;

        public ChartService(IConnectorService connectorService)
        {
            if (connectorService == null)
                throw new ArgumentNullException("connectorService");

            _connectorService = connectorService;
        }

        public Dictionary<string, List<string>> GetData(string token, string environment, int connectorId,
            string query, string flowUserId)
        {
            var connectorDto = _connectorService.GetDatabaseConnector(token, environment, connectorId);

            var dataProvider = DataProviderFactory.Create(connectorDto.Type, connectorDto.ConnectionString,
                connectorDto.InitializationCommand, connectorDto.CleanupCommand, flowUserId);
            var dataTable = dataProvider.ExecuteQuery(query);

            var resultDictionary = new Dictionary<string, List<string>>();
            var rows = dataTable.Rows.Cast<DataRow>().ToList();
            foreach (DataColumn column in dataTable.Columns)
            {
                var columnName = column.ColumnName;
                // Cells become their ToString text, so a DBNull cell becomes an empty string. For
                // example, columns Month and Sales over two rows give Month: [Jan, Feb] and Sales:
                // [10, 12].
                resultDictionary.Add(column.ColumnName, rows.Select(x => x[columnName].ToString()).ToList());
            }
            return resultDictionary;
        }
    }
}
