/*
 * Holds per-session user data and client services. SessionContext keeps the user identity, roles,
 * language code, workflow supplier and storage, and reads Formatter, Writer, TypeResolver and
 * SQLitePlatform from the client kit each time they are accessed. UserIdentity wraps a login that
 * must not be null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Context
{
    public class SessionContext : ISessionContext
    {

        public SessionContext(IClientKit clientKit, UserIdentity userIdentity, IEnumerable<String> roles, String languageCode, IWorkflowSupplier workflowSupplier, IPersistentStorage storage)
        {
            ClientKit = clientKit;
            UserIdentity = userIdentity;
            WorkflowSupplier = workflowSupplier;
            LanguageCode = languageCode;

            // The roles are copied into an array, so later changes to the caller's collection or a
            // re-run lazy query do not affect this session; a null argument stays null.
            UserRoles = roles == null ? null : roles.ToArray();
            Storage = storage;
        }
        public IPersistentStorage Storage { get; private set; }
        public IClientKit ClientKit { get; private set; }

        public UserIdentity UserIdentity { get; private set; }
        public IEnumerable<string> UserRoles { get; private set; }
        public IWorkflowSupplier WorkflowSupplier { get; private set; }
        public string LanguageCode { get; private set; }
        public Formatter Formatter => ClientKit.Formatter;
        public Writer Writer => ClientKit.Writer;
        public IUnpackingTypeResolver TypeResolver => ClientKit.TypeResolver;
        /// <summary>
        /// This is the time zone of the machine running the code, not a per-user setting.
        /// </summary>
        public TimeZoneInfo LocalTimeZone => TimeZoneInfo.Local;
        public ISQLitePlatform SQLitePlatform => ClientKit.SQLitePlatform;
    }

    public class UserIdentity
    {
        public UserIdentity(string login)
        {
            // The check runs only in the constructor. The public Login setter accepts any value
            // afterwards.
            if (String.IsNullOrEmpty(login)) throw new ArgumentNullOrEmptyException("login");
            Login = login;
        }
        public String Login { get; set; }
    }
}
