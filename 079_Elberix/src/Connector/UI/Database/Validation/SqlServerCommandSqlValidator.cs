/*
 * Adapts the base SQL utilities to SQL Server: field names lose quotes and brackets, and table
 * tokens raise no errors.
 */
using gudusoft.gsqlparser;
using Elberix.Connector.Shared.DesignTime;
using System.Collections.Generic;

namespace Elberix.Connector.UI.Database.Validation
{
    internal class SqlServerCommandSqlValidator : DatabaseCommandSqlUtils
    {
        public SqlServerCommandSqlValidator(TGSqlParser parser, IUIHost uiHost) 
            : base(parser, uiHost)
        {
        }

        protected override string TrimAlias(string fieldName)
        {
            // Quotes are trimmed before brackets, so '[Id]' gives Id, while ['Id'] keeps its
            // quotes as 'Id'.
            return base.TrimAlias(fieldName).Trim('\'').Trim('[', ']');
        }

        protected override IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(TSourceToken sourceToken)
        {
            yield break;
        }
    }
}
