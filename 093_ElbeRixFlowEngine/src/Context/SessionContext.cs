/*
 * Session data for one user. Serialization helpers and the SQLite platform are read from the
 * client kit on every access. The language code comes from a callback on each read, so it can
 * differ between reads during one session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Context
{
	public class SessionContext : ISessionContext
	{
		/// <summary>
		/// Invoked on every LanguageCode read; the value is never cached.
		/// </summary>
		readonly Func<string> getLanguageCode;

		public SessionContext(
			IClientKit clientKit, UserIdentity userIdentity,
			IEnumerable<string> roles, Func<string> getLanguageCode,
			IWorkflowSupplier workflowSupplier,	IPersistentStorage storage)
		{
			ClientKit = clientKit;
			UserIdentity = userIdentity;
			WorkflowSupplier = workflowSupplier;
			this.getLanguageCode = getLanguageCode;
			// Copies roles into an array, so later changes to the caller's sequence are not seen.
			// Null roles stay null.
			UserRoles = roles?.ToArray();
			Storage = storage;
		}

		public IPersistentStorage Storage { get; private set; }
		public IClientKit ClientKit { get; private set; }
		public UserIdentity UserIdentity { get; private set; }
		public IEnumerable<string> UserRoles { get; private set; }
		public IWorkflowSupplier WorkflowSupplier { get; private set; }		

		public string LanguageCode => getLanguageCode();
		public Formatter Formatter => ClientKit.Formatter;
		public Writer Writer => ClientKit.Writer;
		public IUnpackingTypeResolver TypeResolver => ClientKit.TypeResolver;
		/// <summary>
		/// Always the machine's local time zone, not a per-user setting.
		/// </summary>
		public TimeZoneInfo LocalTimeZone => TimeZoneInfo.Local;

		public ISQLitePlatform SQLitePlatform => ClientKit.SQLitePlatform;
	}
}
