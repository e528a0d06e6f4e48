/*
 * Holds the variable names the flow engine runtime exposes globally, plus a set collecting all
 * five for membership checks.
 */
using System.Collections.Immutable;

namespace ElbeRix.Flow.Engine;

/// <summary>
/// Well-known names of globally available variables exposed by the flow engine runtime.
/// </summary>
public static class GlobalVariableNames
{
    public const string EnvironmentRecordValueName = "environment";
    public const string UserIdValueName = "userId";
    public const string EnvironmentTypeValueName = "environmentType";
    public const string EnvironmentNameValueName = "environmentName";
    public const string ClientTypeValueName = "clientType";

    /// <summary>
    /// A new name constant must also be listed here, or this set will not contain it.
    /// </summary>
    public static ImmutableHashSet<string> NameOfAllGlobalVariables { get; } = 
    [
        EnvironmentRecordValueName,
        UserIdValueName,
        EnvironmentTypeValueName,
        EnvironmentNameValueName,
        ClientTypeValueName
    ];
}
