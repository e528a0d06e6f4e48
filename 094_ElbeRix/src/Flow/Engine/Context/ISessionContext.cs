/*
 * Describes a session's environment: formatter, writer, type resolver, language, user identity and
 * roles, workflow supplier, local time zone and SQLite platform. Several members match
 * IExecutionContext and IClientKit in name and type.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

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
