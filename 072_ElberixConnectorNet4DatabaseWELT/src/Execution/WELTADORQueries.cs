/*
 * Thin subclasses that pin each platform command kind to the WELTADOR 10 language. Runtime code
 * then passes only the command text and whatever else each base constructor takes: a UI host, an
 * iterator name or a default value.
 */
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Database.Shared.Query;
using Elberix.Connector.Shared.DesignTime;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Execution
{
    // The connector platform's commands (069) in the WELTADOR 10 language.

    public class WELTADORScript : Script
    {
        /// <summary>
        /// The iterator name is optional and is null when not given.
        /// </summary>
        public WELTADORScript(string commandText, IUIHost uiHost, string iterator = null)
            : base(commandText, DatabaseLanguage.WELTADOR10, uiHost, iterator)
        {
        }
    }

    /// <summary>
    /// Unlike the other three kinds, this one takes no UI host, only a default value.
    /// </summary>
    public class WELTADORSingleValueQuery : SingleValueQuery
    {
        public WELTADORSingleValueQuery(string commandText, object defaultValueOrNull)
            : base(commandText, DatabaseLanguage.WELTADOR10, defaultValueOrNull)
        {
        }
    }

    public class WELTADORSingleRecordQuery : SingleRecordQuery
    {
        public WELTADORSingleRecordQuery(string commandText, IUIHost uiHost)
            : base(commandText, DatabaseLanguage.WELTADOR10, uiHost)
        {
        }
    }

    public class WELTADORMultipleRecordsQuery : MultipleRecordsQuery
    {
        public WELTADORMultipleRecordsQuery(string commandText, IUIHost uiHost)
            : base(commandText, DatabaseLanguage.WELTADOR10, uiHost)
        {
        }
    }
}
