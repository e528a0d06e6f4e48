/*
 * An exception that carries a set of SQL validation errors so a caller can report them together;
 * it passes no message to the base class.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.UI.Database.Validation
{
    public class DatabaseCommandSqlValidationExeption : Exception
    {
        public DatabaseCommandSqlValidationExeption(IEnumerable<DataBaseCommandSqlValidationError> dataBaseCommandSqlValidationErrors)
        {
            this.DataBaseCommandSqlValidationErrors = dataBaseCommandSqlValidationErrors;
        }

        public IEnumerable<DataBaseCommandSqlValidationError> DataBaseCommandSqlValidationErrors { get; private set; }
    }
}
