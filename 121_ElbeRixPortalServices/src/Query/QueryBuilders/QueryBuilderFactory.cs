/*
 * Maps a database type to a query builder. Each builder gets its own parametrization service,
 * dialect-specific search and sort predicate builders, and a new parameter list builder for that
 * type. Oracle, OracleFlow, Glovisnet and GlovisnetP all get the Oracle builder and differ only in
 * the type given to the parameter list builder. SqlServer and DB2iSeries each get their own
 * builder.
 */
using System;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;

namespace ElbeRix.Portal.Services.Query.QueryBuilders
{
    public class QueryBuilderFactory
    {
        public IQueryBuilder Create(DatabaseType databaseType)
        {
            // Every call returns new instances, so builders never share parameter state. Types
            // without a case here, such as Postgres or OpenEdge, throw ArgumentException naming
            // the type.
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                    return new OracleQueryBuilder(new QueryParametrizationService(), new OracleSearchPredicateBuilder(), new OracleSortPredicateBuilder(), new ParameterListBuilder(databaseType));
                case DatabaseType.OracleFlow:
                    return new OracleQueryBuilder(new QueryParametrizationService(), new OracleSearchPredicateBuilder(), new OracleSortPredicateBuilder(), new ParameterListBuilder(databaseType));
                case DatabaseType.SqlServer:
                    return new SqlServerQueryBuilder(new QueryParametrizationService(), new SqlServerSearchPredicateBuilder(), new SqlServerSortPredicateBuilder(), new ParameterListBuilder(databaseType));
                case DatabaseType.DB2iSeries:
                    return new DB2ISeriesQueryBuilder(new QueryParametrizationService(), new Db2SearchPredicateBuilder(), new Db2SortPredicateBuilder(), new ParameterListBuilder(databaseType));
                case DatabaseType.Glovisnet:
                    return new OracleQueryBuilder(new QueryParametrizationService(), new OracleSearchPredicateBuilder(), new OracleSortPredicateBuilder(), new ParameterListBuilder(databaseType));
                case DatabaseType.GlovisnetP:
                    return new OracleQueryBuilder(new QueryParametrizationService(), new OracleSearchPredicateBuilder(), new OracleSortPredicateBuilder(), new ParameterListBuilder(databaseType));
                default:
                    throw new ArgumentException($"Unsupported database type '{Enum.GetName(typeof(DatabaseType), databaseType)}'");
            }
        }
    }
}
