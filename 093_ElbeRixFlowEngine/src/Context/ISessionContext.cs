/*
 * Per-user session data: serialization helpers, language, user identity and roles, workflow
 * supplier, local time zone and SQLite platform. ExecutionContext hands the same session unchanged
 * to every child it creates and treats the SQLite platform as optional.
 */
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ISessionContext
    {
        Formatter Formatter { get; }
        Writer Writer { get; }
        IUnpackingTypeResolver TypeResolver { get; }
        string LanguageCode { get; }
        UserIdentity UserIdentity { get; }
        IEnumerable<string> UserRoles { get; }
        IWorkflowSupplier WorkflowSupplier { get; }
        TimeZoneInfo LocalTimeZone { get; }
        ISQLitePlatform SQLitePlatform { get; }
    }
}
