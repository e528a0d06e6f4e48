/*
 * Factory contract for the four command kinds. Each takes the command text and language, plus an
 * optional UI host, iterator name or default value where that kind uses one.
 */
namespace Elberix.Connector.Database.Shared
{
    using Elberix.Connector.Database.Shared.Query;
    using Elberix.Connector.Shared.DesignTime;

    public interface ICommandFactory
    {
        IScript CreateScript(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull, string iteratorOrNull);

        IMultipleRecordsQuery CreateMultipleRecordsQuery(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull);

        ISingleRecordQuery CreateSingleRecordQuery(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull);

        ISingleValueQuery CreateSingleValueQuery(string commandText, DatabaseLanguage language, object defaultValueOrNull);
    }
}
