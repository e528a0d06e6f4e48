/*
 * Collects query parameter values under sequential names and returns the placeholder text each
 * database type expects.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class ParameterListBuilder
    {
        readonly DatabaseType databaseType;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public ParameterListBuilder(DatabaseType databaseType)
        {
            this.databaseType = databaseType;
        }

        public string AddParameter(string value)
        {
            // Names come from the current count, so after two values the next is p3. Keys are
            // stored without a prefix.
            var parameterIdentifier = $"p{parameters.Count + 1}";
            parameters.Add(parameterIdentifier, value);

            // The value is already stored before this switch, so an unlisted type throws but
            // leaves its entry in the dictionary.
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleFlow:
                case DatabaseType.DB2iSeries:
                case DatabaseType.OpenEdge:
                case DatabaseType.Glovisnet:
                case DatabaseType.GlovisnetP:
                    return $":{parameterIdentifier}";
                case DatabaseType.SqlServer:
                case DatabaseType.Postgres:
                    return $"@{parameterIdentifier}";
                default:
                    throw new ArgumentOutOfRangeException(nameof(databaseType), "Please add all DatabaseType enum labels explicitly.");
            }

        }

        public Dictionary<string, object> GetParameters()
        {
            // Returns a copy and empties the builder, so the next added value is named p1 again.
            var localParameters = new Dictionary<string, object>(parameters);
            this.parameters.Clear();
            return localParameters;
        }
    }
}
