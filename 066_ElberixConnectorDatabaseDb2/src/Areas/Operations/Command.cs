/*
 * Holds a command's SQL text and derives its distinct bind variable names from it on every access,
 * without caching.
 */
namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    internal abstract class Command
    {
        protected Command(string commandText)
        {
            CommandText = commandText;
        }

        public string CommandText { get; set; }

        protected IEnumerable<string> BindVariables
            => DatabaseLanguage.GetBindVariables(CommandText);
    }
}
