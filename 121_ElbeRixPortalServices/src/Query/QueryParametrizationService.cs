/*
 * Turns a stored query text into SQL by substituting request filters, global variables and session
 * values. Parametrize runs a fixed order: unquote '{...}' placeholders, bind filters and global
 * variables through the optional ParameterListBuilder, and blank out any brace placeholder still
 * left. Then, when a session exists, it writes the login, language code, per-system user names and
 * custom properties straight into the text with single quotes doubled. Colon placeholders have no
 * closing delimiter, so several of these passes go longest name first.
 */
namespace ElbeRix.Portal.Services.Query;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Framework.Util;
using ElbeRix.Portal.Misc.Extensions;

using ElbeRix.Portal.Services.Query.QueryBuilders;

/// <summary>
/// Replaces session variables with actual values and quotes them.
/// </summary>
public class QueryParametrizationService : IQueryParametrizationService
{
    private static readonly Regex StartBracketReplacement = new Regex("'{", RegexOptions.Compiled);
    private static readonly Regex EndBracketReplacement = new Regex("}'", RegexOptions.Compiled);

    private static readonly Regex BracketedContentWithQuotes = new Regex(@"\'\{([^}]*)\}\'", RegexOptions.Compiled);
    private static readonly Regex BracketedContent = new Regex(@"\{([^}]*)\}", RegexOptions.Compiled);

    /// <summary>
    /// Replaces input placeholders such as {name} with the provided values and session variables.
    /// Additionally replaces session vars in the form of :UserName with the actual values.
    /// </summary>
    /// <param name="query">Query to parametrize.</param>
    /// <param name="session">Current portal session.</param>
    /// <param name="parameterListBuilder">The parameter builder</param>
    /// <param name="filter">Filter values by key.</param>
    /// <param name="globalVariables">global variables for the query</param>
    public string Parametrize(string query, IWebSession session, ParameterListBuilder parameterListBuilder,
        Dictionary<String, String> filter = null, Dictionary<String, String> globalVariables = null)
    {
        // Quotes written around a placeholder, as in '{name}', are removed first, so the
        // placeholder can be replaced by a parameter name instead of sitting inside a string
        // literal.
        query = StartBracketReplacement.Replace(query, "{");
        query = EndBracketReplacement.Replace(query, "}");
        query = ReplaceFilters(query, parameterListBuilder, filter);
        query = ReplaceGlobalVariables(query, parameterListBuilder, globalVariables);
        // Any {...} placeholder not covered by a filter or global variable, quoted or not, becomes
        // the empty literal '', so WHERE a = {x} with no x filter turns into WHERE a = ''.
        query = BracketedContentWithQuotes.Replace(query, "''");
        query = BracketedContent.Replace(query, "''");

        // Without a session only filter and global substitution happen, and colon session
        // variables stay in the text.
        if (session is null) return query;

        var fixedQuery = query;
        if (!String.IsNullOrEmpty(session.CurrentSharedSession.Login))
            fixedQuery = ReplaceSessionVarWithVal("UserName", EscapeQuotes(session.CurrentSharedSession.Login), query);

        if (!String.IsNullOrEmpty(session.CurrentSharedSession.LanguageCode))
            fixedQuery = ReplaceSessionVarWithVal("LanguageCode", EscapeQuotes(session.CurrentSharedSession.LanguageCode),
                fixedQuery);

        // System user names are applied longest system name first, because ':' plus a shorter name
        // that is a prefix of a longer one would otherwise rewrite part of it, for example :Sys
        // inside :SysTwo.
        if (!session.CurrentSharedSession.SystemUsers.IsNullOrEmpty())
            fixedQuery = session.CurrentSharedSession.SystemUsers.OrderByDescending(x => x.System.Length)
                .Aggregate(fixedQuery, (current, prompt) => ReplaceSessionVarWithVal(prompt.System, EscapeQuotes(prompt.User), current));

        fixedQuery = ReplaceCustomProperties(fixedQuery, session.CurrentSharedSession);
        query = fixedQuery;
        return query;
    }

    /// <summary>
    /// Replaces filters with provided filters.
    /// </summary>
    private static string ReplaceFilters(string query, ParameterListBuilder parameterListBuilder,
        Dictionary<string, string> filter)
    {
        if (filter == null) return query;

        // Entries with an empty key are skipped, and every other key must pass ValidateKey, which
        // throws for anything but an identifier-like name.
        foreach (var pair in filter.Where(row => !String.IsNullOrEmpty(row.Key)))
        {
            new Security.QuerySecurityService().ValidateKey(pair.Key);
            // Replace %{variable}%
            if (query.Contains("%{" + pair.Key + "}%") && !String.IsNullOrEmpty(pair.Value))
            {
                // Only the quotes right around this key's '%{key}%' are stripped.
                query = query.Replace("'%{" + pair.Key + "}", "%{" + pair.Key + "}");
                query = query.Replace("{" + pair.Key + "}%'", "{" + pair.Key + "}%");
                var filterKey = "{" + pair.Key + "}";
                var filterValue = filter[pair.Key];
                if (!string.IsNullOrEmpty(filter[pair.Key]) && parameterListBuilder != null)
                {
                    // With a builder the wildcards move into the bound value and the whole %{key}%
                    // is replaced, so LIKE '%{name}%' with name Ann becomes LIKE followed by the
                    // returned parameter name bound to %Ann%. Without a builder only {key} is
                    // swapped for the raw value, and the % signs stay in the text.
                    filterValue = parameterListBuilder.AddParameter("%" + filterValue + "%");
                    filterKey = "%{" + pair.Key + "}%";
                }
                query = query.Replace(filterKey, filterValue);
            }
            // Replace %{variable}
            else if (query.Contains("%{" + pair.Key + "}") && !String.IsNullOrEmpty(pair.Value))
            {
                // In the prefix-wildcard form the quote before '%{key} is removed and, with a
                // builder, %{key} becomes a parameter bound to % plus the value.
                query = query.Replace("'%{" + pair.Key + "}", "%{" + pair.Key + "}");
                var filterKey = "{" + pair.Key + "}";
                var filterValue = filter[pair.Key];

                if (!string.IsNullOrEmpty(filter[pair.Key]) && !String.IsNullOrEmpty(pair.Value) && parameterListBuilder != null)
                {
                    filterValue = parameterListBuilder.AddParameter("%" + filterValue);
                    filterKey = "%{" + pair.Key + "}";
                }
                query = query.Replace(filterKey, filterValue);
            }
            // Replace {variable}%
            else if (query.Contains("{" + pair.Key + "}%") && !String.IsNullOrEmpty(pair.Value))
            {
                // The suffix-wildcard form mirrors the previous branch: the quote after {key}%' is
                // removed and the parameter value gets a trailing %.
                query = query.Replace("{" + pair.Key + "}%'", "{" + pair.Key + "}%");
                var filterKey = "{" + pair.Key + "}";
                var filterValue = filter[pair.Key];
                if (!string.IsNullOrEmpty(filter[pair.Key]) && parameterListBuilder != null)
                {
                    filterValue = parameterListBuilder.AddParameter(filterValue + "%");
                    filterKey = "{" + pair.Key + "}%";
                }
                query = query.Replace(filterKey, filterValue);
            }
            // Replace only {variable}
            else
            {
                var filterKey = "{" + pair.Key + "}";
                var filterValue = filter[pair.Key];
                // This branch is reached for a plain {key} and also for any form whose value is
                // empty. Without a builder the result is null, and string.Replace with a null
                // replacement deletes the placeholder. An empty value under a %{key}% pattern
                // therefore swaps only the {key} part and keeps the % signs and quotes around it.
                filterValue = parameterListBuilder?.AddParameter(filterValue);
                query = query.Replace(filterKey, filterValue);
            }
        }

        return query;
    }

    /// <summary>
    /// Replace %:Global.variable% with provided variables
    /// </summary>
    /// <exception cref="Exception"></exception>
    private static string ReplaceGlobalVariables(string query, ParameterListBuilder parameterListBuilder,
      Dictionary<string,string> globalVariables)
    {
        if (globalVariables != null)
        {
            // Keys are processed longest first because :Global.name has no closing delimiter, so a
            // shorter key ab would otherwise match inside :Global.abc.
            foreach (var keyvalue in globalVariables.OrderByDescending(x => x.Key.Length))
            {
                if (String.IsNullOrEmpty(keyvalue.Key)) continue;
                // Without a builder every matched form is replaced by the empty literal ''.
                var currentValue = "''";
                // Replace %:Global.variable%
                if (query.Contains("%:Global." + keyvalue.Key + "%") && !String.IsNullOrEmpty(keyvalue.Value))
                {
                    // The quotes around the wildcard pattern are dropped so that the whole
                    // %:Global.key% becomes one bound parameter holding %value%.
                    query = query.Replace("'%:Global." + keyvalue.Key + "%", "%:Global." + keyvalue.Key + "%");
                    query = query.Replace("%:Global." + keyvalue.Key + "%'", "%:Global." + keyvalue.Key + "%");
                    var filterKey = "%:Global." + keyvalue.Key + "%";

                    if (parameterListBuilder != null)
                    {
                        currentValue = parameterListBuilder.AddParameter("%" + keyvalue.Value + "%");
                    }

                    query = query.Replace(filterKey, currentValue);
                }
                // Replace %:Global.variable
                else if (query.Contains("%:Global." + keyvalue.Key) && !String.IsNullOrEmpty(keyvalue.Value))
                {
                    query = query.Replace("'%:Global." + keyvalue.Key, "%:Global." + keyvalue.Key);
                    var filterKey = "%:Global." + keyvalue.Key;
                    if (parameterListBuilder != null)
                    {
                        currentValue = parameterListBuilder.AddParameter("%" + keyvalue.Value);
                    }

                    query = query.Replace(filterKey, currentValue);
                }
                // Replace :Global.variable%
                else if (query.Contains(":Global." + keyvalue.Key + "%") && !String.IsNullOrEmpty(keyvalue.Value))
                {
                    query = query.Replace(":Global." + keyvalue.Key + "%'", ":Global." + keyvalue.Key + "%");
                    var filterKey = ":Global." + keyvalue.Key + "%" ;
                    if (parameterListBuilder != null)
                    {
                        currentValue = parameterListBuilder.AddParameter(keyvalue.Value + "%");
                    }
                    query = query.Replace(filterKey, currentValue);
                }
                // Replace only :Global.variable
                else
                {
                    // A plain :Global.key lands here, as does any key with an empty value, so an
                    // empty value binds an empty parameter and any surrounding % stays in the
                    // text.
                    var filterKey = ":Global." + keyvalue.Key;
                    if (parameterListBuilder != null)
                    {
                        currentValue = parameterListBuilder.AddParameter(keyvalue.Value);
                    }
                    query = query.Replace(filterKey, currentValue);
                }

            }
        }

        // Any :Global. reference left after substitution makes the whole parametrization fail,
        // including every reference when no variables were passed.
        if (query.Contains(":Global."))
            throw new Exception("Unknown global variable in the query");

        return query;
    }

    /// <summary>
    /// Replaces only the session related variables present in the query.
    /// </summary>
    /// <param name="fixedQuery">Query with session related variables.</param>
    /// <param name="currentSharedSession">The current session</param>
    /// <returns>Parametrized query.</returns>
    private static string ReplaceCustomProperties(string fixedQuery,
        Flow.Communication.DC.SharedSession currentSharedSession)
    {
        // Keys are property names, or Name.Column for table properties, and the first mapping
        // added for a key is kept. A Global-scope common property therefore wins over a user
        // property of the same name, because it is added first.
        var propertyMappings = new Dictionary<string, string>();

        // Only Global-scope properties are used; longer names come first so a shorter name that is
        // a prefix does not claim its key.
        currentSharedSession.CustomProperties?.Where(x => x.Scope == Flow.Communication.DC.Administration.SharedCustomPropertyScope.Global)
            .OrderByDescending(x => x.Name.Length)
            .ForEach(prop => CreatePropertyValueMapping(prop.Type, prop.Name, prop.Value, propertyMappings));

        currentSharedSession.CustomUserProperties?.OrderByDescending(x => x.Name.Length)
            .ForEach(prop => CreatePropertyValueMapping(prop.Type, prop.Name, prop.Value, propertyMappings));

        // Replacements run longest name first across common and user properties together.
        fixedQuery = propertyMappings.OrderByDescending(kvp => kvp.Key.Length).Aggregate(fixedQuery,
            (query, kvp) => ReplaceSessionVarWithVal(kvp.Key, kvp.Value, query));

        return fixedQuery;
    }

    private static string ReplaceSessionVarWithVal(string key, string replaceValue, string query)
    {
        // Replaces every ':' + key occurrence with the trimmed value; a null key or value leaves
        // the query unchanged.
        return key != null && replaceValue != null ? query.Replace(":" + key, replaceValue.Trim()) : query;
    }

    private static string EscapeQuotes(string value)
    {
        // Doubles single quotes so the value can sit inside a quoted SQL literal, turning O'Neil
        // into O''Neil; null stays null.
        return value?.Replace("'", "''");
    }

    private static void CreatePropertyValueMapping(Flow.Communication.DC.Administration.SharedCustomPropertyType type, string name, string value,
        Dictionary<string, string> mappings)
    {
        // Properties with an empty value get no mapping, so their :Name placeholders remain in the
        // query.
        if (string.IsNullOrEmpty(value)) return;
        switch (type)
        {
            case Flow.Communication.DC.Administration.SharedCustomPropertyType.Text:
            {
                var key = name;
                if (!mappings.ContainsKey(key))
                {
                    mappings.Add(key, EscapeQuotes(value.Trim()));
                }

                break;
            }
            case Flow.Communication.DC.Administration.SharedCustomPropertyType.Table:
            {
                var columns = SharedCustomPropertyExtensions.GetColumns(value);
                var parsedTable = SharedCustomPropertyExtensions.ConvertValueStringTo2DArray(value);
                // The parsed array holds every row, including row 0, so length is the row count: 6
                // cells over 2 columns gives 3 rows, and the inner loop reads rows 1 and 2.
                var length = parsedTable.Length / columns.Length;

                for (var i = 0; i < columns.Length; i++)
                {
                    var column = columns[i];
                    var key = name + "." + column;
                    if (mappings.ContainsKey(key)) continue;

                    var columnValues = new List<string>();

                    for (var j = 1; j < length; j++)
                    {
                        var v = parsedTable[j, i];
                        // Null cells are skipped and every other cell becomes a quoted literal
                        // with inner quotes doubled, so values a and O'Neil yield 'a','O''Neil'. A
                        // column with no non-null cells maps to an empty string.
                        if (v != null)
                            columnValues.Add($"'{v.Replace("'", "''")}'");
                    }

                    mappings.Add(key, String.Join(",", columnValues));
                }

                break;
            }
            default:
                // A property type other than Text or Table aborts parametrization.
                throw new ArgumentOutOfRangeException();
        }
    }
}
