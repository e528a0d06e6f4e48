/*
 * Turns the raw errors of a database-specific SQL validator into UI validation issues with a
 * severity, and remembers the result for each query. FindSqlQueryErrors builds a key from the
 * query text, database type and alias flag held in SqlCodeAnalysisMeta. On a hit it returns the
 * stored issue list. Otherwise it creates a validator for the database type, validates with
 * flow-variable handling on, maps each error to an issue and stores the list. The cache is static,
 * so every caller shares it, and an entry lives until it goes a day without being read or written.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Text;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.Database.Validation;
using SHA512 = System.Security.Cryptography.SHA512;

namespace Elberix.Connector.UI.Database
{
    internal static class SqlCodeAnalysis
    {
        /// <summary>
        /// Named in-memory cache shared by all calls; keys are the strings from
        /// SqlCodeAnalysisMeta.GetHash, and values are the issue lists.
        /// </summary>
        private static readonly MemoryCache Cache = new MemoryCache(nameof(SqlCodeAnalysis));
        /// <summary>
        /// One policy instance is reused for every entry; the sliding window keeps an entry as long
        /// as it is requested at least once a day.
        /// </summary>
        private static readonly CacheItemPolicy Policy = new CacheItemPolicy
        {
            SlidingExpiration = System.TimeSpan.FromDays(1)
        };


        public static IEnumerable<ValidationIssue> FindSqlQueryErrors(SqlCodeAnalysisMeta meta, IUIHost uiHost)
        {
            // Equal text, type and alias flag give the same key, so an unchanged query is not
            // validated again while its entry lives.
            var hash = meta.GetHash();
            if (Cache.Contains(hash))
            {
                IEnumerable<ValidationIssue> cachedValue = (IEnumerable<ValidationIssue>) Cache[hash];
                // Storing the hit again restarts its one-day window.
                Cache.Set(hash, cachedValue, Policy);
                return cachedValue;
            }

            // The factory picks the validator for meta.Type; the final true makes {name} flow
            // variables be swapped for generated names before parsing.
            var validationResult = new DatabaseCommandSqlValidatorFactory()
                .CreateUtils(meta.Type, uiHost)
                .ValidateSql(meta.Text, meta.RequireAliases, true);


            var issues = new List<ValidationIssue>();
            foreach (var validationError in validationResult)
            {
                switch (validationError.SqlValidationErrorType)
                {
                    // A missing alias only ever counts as an information-level hint.
                    case SqlValidationErrorType.AliasMissing:
                        // Only if the alias is actually required.
                        if (meta.RequireAliases)
                        {
                            issues.Add(new ValidationIssue
                            {
                                Message = validationError.ErrorMessage,
                                Severity = Severity.Info
                            });
                        }
                        break;
                    // Reserved names are also informational only.
                    case SqlValidationErrorType.ReservedKeywordUsed:
                        issues.Add(new ValidationIssue
                        {
                            Message = validationError.ErrorMessage,
                            Severity = Severity.Info
                        });
                        break;
                    // A missing application owner, a syntax error and an unclassified error all
                    // become warnings, the highest severity used here.
                    case SqlValidationErrorType.ApplicationOwnerMissing:
                        issues.Add(new ValidationIssue
                        {
                            Message = validationError.ErrorMessage,
                            Severity = Severity.Warning
                        });
                        break;
                    case SqlValidationErrorType.SyntaxError:
                        issues.Add(new ValidationIssue
                        {
                            Message = validationError.ErrorMessage,
                            Severity = Severity.Warning
                        });
                        break;
                    case SqlValidationErrorType.Unspecified:
                        issues.Add(new ValidationIssue
                        {
                            Message = validationError.ErrorMessage,
                            Severity = Severity.Warning
                        });
                        break;
                    // An error type with no mapping throws instead of being dropped, and then
                    // nothing is cached for that query.
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }


            // An empty list is cached too, so a query with no errors is also served from the cache
            // next time.
            Cache.Set(hash, issues, Policy);
            return issues;
        }
    }

    public class SqlCodeAnalysisMeta
    {
        public string Text { get; set; }
        public Connector.Database.Shared.DatabaseType Type { get; set; }
        public bool RequireAliases { get; set; }

        /// <summary>
        /// Joins the three properties with underscores, e.g. text 'SELECT 1' with RequireAliases
        /// false gives 'SELECT 1_&lt;type&gt;_False'. It then hashes that with SHA-512 to 64 bytes
        /// and turns the bytes back into a string through UTF-8.
        /// </summary>
        public string GetHash()
        {
            byte[] unhashed = Encoding.UTF8.GetBytes($"{Text}_{Type}_{RequireAliases}");
            byte[] hashed = SHA512.Create().ComputeHash(unhashed);

            return Encoding.UTF8.GetString(hashed);
        }
    }
}
