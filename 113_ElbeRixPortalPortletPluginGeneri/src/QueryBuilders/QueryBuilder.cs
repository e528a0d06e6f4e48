/*
 * Builds SQL text that wraps the configured query as a subquery and filters it on one column, then
 * passes the text through the parameterization service with the session and global variables.
 * Without an Id it selects start nodes where Node equals StartNodeValue, and with an Id it selects
 * children where ParentNode equals Id. The count variant applies the same parent filter to a
 * single node id.
 */
using ElbeRix.Portal.PortletPlugin.GenericTree.Model;
using ElbeRix.Portal.Services.Query;
using System;

namespace ElbeRix.Portal.PortletPlugin.GenericTree.QueryBuilders
{
    class QueryBuilder
    {
        const string query = "SELECT a.*  FROM ({0}) a  {1}";
        const string queryCount = "SELECT COUNT(1)  FROM ({0}) a {1}";
        const string whereStatement = "where a.{0} = '{1}'";
        private readonly IQueryParametrizationService _queryParametrizationService;
        public QueryBuilder(IQueryParametrizationService queryParametrizationService)
        {
            if (queryParametrizationService == null)
                throw new ArgumentNullException("queryParametrizationService");

            _queryParametrizationService = queryParametrizationService;
        }

        public string BuildNodeQuery(GenericTreeViewModel genericTreeViewModel)
        {
            string result;
            // Example: with Id empty, Node "ID" and StartNodeValue "5", the text is SELECT a.*
            // FROM (q) a where a.ID = '5'.
            if (string.IsNullOrEmpty(genericTreeViewModel.Id))
            {
                result = string.Format(query, genericTreeViewModel.Query, BuildWhereStatement(genericTreeViewModel.Node, genericTreeViewModel.StartNodeValue));
            }
            else
            {
                result = string.Format(query, genericTreeViewModel.Query, BuildWhereStatement(genericTreeViewModel.ParentNode, genericTreeViewModel.Id));
            }
            return _queryParametrizationService.Parameterize(result, genericTreeViewModel.Session, null, genericTreeViewModel.GlobalVariables);
        }

        public string BuildCountQuery(string id, GenericTreeViewModel genericTreeViewModel)
        {
            string result = string.Format(queryCount, genericTreeViewModel.Query, BuildWhereStatement(genericTreeViewModel.ParentNode, id));
            return _queryParametrizationService.Parameterize(result, genericTreeViewModel.Session, null, genericTreeViewModel.GlobalVariables);
        }

        private string BuildWhereStatement(string node, string startNodeValue)
        {
            string result = string.Empty;
            // An empty value yields no where clause, so the whole subquery result is selected or
            // counted.
            if (!string.IsNullOrEmpty(startNodeValue))
            {
                // Single quotes in the value are doubled, so a'b is written as 'a''b' inside the
                // literal.
                result = string.Format(whereStatement, CheckColumnName(node), startNodeValue.Replace("'", "''"));
            }
            return result;
        }

        private static string CheckColumnName(string node)
        {
            if (string.IsNullOrEmpty(node))
                throw new ArgumentException("Column name is required.", "node");

            foreach (char c in node)
            {
                // The column name is inserted unquoted, so only letters, digits and the characters
                // _ $ # @ are accepted, and any other character throws.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '$' && c != '#' && c != '@')
                    throw new ArgumentException("Invalid column name.", "node");
            }
            return node;
        }
    }
}
