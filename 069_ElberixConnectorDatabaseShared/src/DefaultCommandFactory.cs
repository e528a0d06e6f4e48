/*
 * Default ICommandFactory: each method passes its arguments straight into the constructor of the
 * matching command kind. The kinds are a script, a multiple-record query, a single-record query
 * and a single-value query.
 */
using Elberix.Connector.Database.Shared.Query;
using Elberix.Connector.Shared.DesignTime;

namespace Elberix.Connector.Database.Shared
{
	public class DefaultCommandFactory : ICommandFactory
	{
		public IScript CreateScript(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull, string iteratorOrNull)
		{
			return new Script(commandText, language, uiHostOrNull, iteratorOrNull);
		}

		public IMultipleRecordsQuery CreateMultipleRecordsQuery(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull)
		{
			return new MultipleRecordsQuery(commandText, language, uiHostOrNull);
		}

		public ISingleRecordQuery CreateSingleRecordQuery(string commandText, DatabaseLanguage language, IUIHost uiHostOrNull)
		{
			return new SingleRecordQuery(commandText, language, uiHostOrNull);
		}

		/// <summary>
		/// Single-value queries take a fallback value instead of a UI host; null is passed through
		/// as given.
		/// </summary>
		public ISingleValueQuery CreateSingleValueQuery(string commandText, DatabaseLanguage language, object defaultValueOrNull)
		{
			return new SingleValueQuery(commandText, language, defaultValueOrNull);
		}
	}
}
