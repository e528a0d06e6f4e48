/*
 * Picks a translator by database type, then throws its exception or returns it. The Oracle and SQL
 * Server translators hand back the exception unchanged. The WELTADOR translator digs to the
 * innermost exception and turns a security failure into a plain authentication error.
 */
using System;

namespace Elberix.Connector.Database.Shared
{
	public static class ErrorTranslator
	{
		/// <summary>
		/// Always ends in a throw: the translated exception, or the unknown-type error.
		/// </summary>
		public static void TranslateException(DatabaseType databaseType, Exception exception)
		{
			TranslateException(databaseType, exception, true);
		}

		public static Exception TranslateException(DatabaseType databaseType, Exception exception, bool throwException)
		{
			Exception translatedException;
			switch (databaseType)
			{
				case DatabaseType.OracleDatabase:
				case DatabaseType.OracleDatabaseManaged:
					translatedException = new OracleErrorTranslator(exception).Exception;
					break;

				case DatabaseType.MicrosoftSqlServer:
					translatedException = new MicrosoftSqlServerErrorTranslator(exception).Exception;
					break;
				case DatabaseType.WELTADOR:
				case DatabaseType.WELTADOR10:
					translatedException = new WELTADORErrorTranslator(exception).Exception;
					break;
				// DB2 and MySQL also land here, so they fail even when throwException is false.
				default:
					throw new InvalidOperationException("Unknown database type: " + databaseType);
			}

			if (throwException)
			{
				throw translatedException;
			}
			return translatedException;
		}

		private class OracleErrorTranslator : IErrorHandler
		{
			public OracleErrorTranslator(Exception exception)
			{
				Exception = exception;
			}

			public Exception Exception { get; private set; }
		}

		private class MicrosoftSqlServerErrorTranslator : IErrorHandler
		{
			public MicrosoftSqlServerErrorTranslator(Exception exception)
			{
				Exception = exception;
			}

			public Exception Exception { get; private set; }
		}

		private class WELTADORErrorTranslator : IErrorHandler
		{
			public WELTADORErrorTranslator(Exception exception)
			{
				// Follows InnerException to the deepest cause. The security type is recognised by
				// its full name string; any other cause is returned as it is.
				var ex = exception;
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				if (ex.GetType().FullName == "Weltador.Fnd.FndSecurityException")
				{
					Exception = new Exception("Authentication failed");
					
				}
				else
				{
				Exception = ex;
				}
			}

			public Exception Exception { get; private set; }
		}
	}
}
