/*
 * Runs a table query against a data provider and returns its columns as headers and its rows built
 * by RowBuilder, in a plain and a paginable form. Each Execute first asks ShouldExecute whether
 * the query may run, and returns an empty result DTO if not. Otherwise it builds the row query
 * with the builder the factory creates for the database type, then runs it. It then turns every
 * column into a HeaderDto and hands the headers and the raw value arrays to RowBuilder.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.PortletPlugin.Table.QueryExecutors
{
    public class TableExportQueryExecutor : IQueryExecutor<QueryExecutionResultDto, QueryExecutionDto>,
        IQueryExecutor<PaginableQueryExecutionResultDto, PaginableQueryExecutionDto>
    {
        private readonly QueryBuilderFactory _queryBuilderFactory;

        public TableExportQueryExecutor(QueryBuilderFactory queryBuilderFactory)
        {
            if (queryBuilderFactory == null)
            {
                throw new ArgumentNullException(nameof(queryBuilderFactory));
            }

            _queryBuilderFactory = queryBuilderFactory;
        }

        public QueryExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type,
            QueryExecutionDto queryExecutionDto)
        {
            var queryExecutionResultDto = new QueryExecutionResultDto();

            // When the check fails, no query is run, and the caller gets a new result DTO as
            // constructed.
            if (!ShouldExecute(queryExecutionDto))
            {
                return queryExecutionResultDto;
            }

            string rowQuery = _queryBuilderFactory.Create(type).BuildRowQuery(queryExecutionDto);

            var dataTable = dataProvider.ExecuteQuery(rowQuery);

            // Column name becomes the code and caption the description, so headers follow the
            // DataTable column order, which matches the order of values in each ItemArray.
            foreach (var column in dataTable.Columns.Cast<System.Data.DataColumn>())
            {
                queryExecutionResultDto.Headers.Add(new HeaderDto
                {
                    ColumnCode = column.ColumnName,
                    ColumnDescription = column.Caption
                });
            }

            queryExecutionResultDto.Rows = RowBuilder.Build(queryExecutionResultDto.Headers,
                dataTable.Rows.Cast<System.Data.DataRow>()
                    .Select(row => row.ItemArray)
                    .ToList());

            return queryExecutionResultDto;
        }

        /// <summary>
        /// Returns true when the check is waived, when the row filter has an entry, or when the
        /// query has no brace pair. For example, "SELECT * FROM t WHERE id = {id}" is held back
        /// without a row filter, while "SELECT * FROM t" or an unclosed "{" runs. A null Query
        /// makes Regex.IsMatch throw unless an earlier condition already returned.
        /// </summary>
        public bool ShouldExecute(QueryExecutionDto queryExecutionDto)
        {
            if (queryExecutionDto.IgnoreExecutionCheck)
            {
                return true;
            }

            return (queryExecutionDto.RowFilter != null && queryExecutionDto.RowFilter.Count != 0) ||
                   !Regex.IsMatch(queryExecutionDto.Query, @"\{([^}]*)\}");
        }

        public PaginableQueryExecutionResultDto Execute(IDataProvider dataProvider, DatabaseType type,
            PaginableQueryExecutionDto paginableQueryExecutionDto)
        {
            var paginableQueryExecutionResultDto = new PaginableQueryExecutionResultDto();

            if (!ShouldExecute(paginableQueryExecutionDto))
            {
                return paginableQueryExecutionResultDto;
            }

            string rowQuery = _queryBuilderFactory.Create(type).BuildRowQuery(paginableQueryExecutionDto);

            var dataTable = dataProvider.ExecuteQuery(rowQuery);
            // Removing the first column drops it from both the headers and every ItemArray. With
            // columns A, B, C, the headers become B, C and each row holds two values.
            dataTable.Columns.RemoveAt(0);

            foreach (var column in dataTable.Columns.Cast<System.Data.DataColumn>())
            {
                paginableQueryExecutionResultDto.Headers.Add(new HeaderDto
                {
                    ColumnCode = column.ColumnName,
                    ColumnDescription = column.Caption
                });
            }

            paginableQueryExecutionResultDto.Rows = RowBuilder.Build(paginableQueryExecutionResultDto.Headers,
                dataTable.Rows.Cast<System.Data.DataRow>()
                    .Select(row => row.ItemArray)
                    .ToList());

            return paginableQueryExecutionResultDto;
        }

        /// <summary>
        /// Applies the same rule as the other ShouldExecute to the paginable DTO.
        /// </summary>
        public bool ShouldExecute(PaginableQueryExecutionDto queryExecutionDto)
        {
            if (queryExecutionDto.IgnoreExecutionCheck)
            {
                return true;
            }

            return (queryExecutionDto.RowFilter != null && queryExecutionDto.RowFilter.Count != 0) ||
                   !Regex.IsMatch(queryExecutionDto.Query, @"\{([^}]*)\}");
        }
    }
}
