/*
 * An immutable record of one problem found in a SQL text: where it is, the message, the offending
 * name and its category, which SqlCodeAnalysis maps to a severity. All values are set once in the
 * constructor.
 */
namespace Elberix.Connector.UI.Database.Validation
{
    public class DataBaseCommandSqlValidationError
    {
        public DataBaseCommandSqlValidationError(int line, int column, int offset, string errorMessage,
            string invalidColoumnName, SqlValidationErrorType sqlValidationErrorType)
        {
            this.Line = line;
            this.Column = column;
            this.Offset = offset;
            this.ErrorMessage = errorMessage;
            this.InvalidColoumnName = invalidColoumnName;
            this.SqlValidationErrorType = sqlValidationErrorType;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }

        /// <summary>
        /// Syntax errors built in ValidateSql carry -1 here.
        /// </summary>
        public int Offset { get; private set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Holds the field name, alias or token that caused the error.
        /// </summary>
        public string InvalidColoumnName { get; private set; }

        public SqlValidationErrorType SqlValidationErrorType { get; private set; }
    }
}
