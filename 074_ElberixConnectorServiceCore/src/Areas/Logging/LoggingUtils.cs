/*
 * Patterns for the correlation and partner markers: the lookaround forms capture only the value,
 * and the full forms match whole markers for removal.
 */
using System.Text.RegularExpressions;

namespace Elberix.Connector.Service.Core.Areas.Logging;

internal class LoggingUtils
{
    internal static readonly Regex CorrelationIdMatch = new Regex("(?<=\\$correlationId<).+?(?=>)");
    internal static readonly Regex CorrelationIdMatchFull = new Regex("\\$correlationId<.+?>");
    /// <summary>
    /// Unlike the correlation pattern, .*? lets an empty value match, so "$partner&lt;&gt;" gives
    /// an empty name.
    /// </summary>
    internal static readonly Regex ServerMatch = new Regex("(?<=\\$partner<).*?(?=>)");
    internal static readonly Regex ServerMatchFull = new Regex("\\$partner<.*?>");

}
