/*
 * Builds an ORDER BY clause from an optional group column followed by every sort entry, passing
 * each code to one shared QuerySecurityService's ValidateKey before writing it out. It differs
 * from OracleSortPredicateBuilder only in validating the group code before the sort codes and in
 * its fallback, which orders by the constant subquery SELECT 1.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryBuilders.Sort
{
    public class SqlServerSortPredicateBuilder
    {
        public string StringifySortPredicate(GroupPredicateDto groupPredicate, List<SortPredicateDto> sort)
        {
            var querySecurityService = new QuerySecurityService();

            // sort must not be null, because Any throws ArgumentNullException on it; a null
            // groupPredicate is handled by the ?. checks.
            if (!string.IsNullOrEmpty(groupPredicate?.Code) && sort.Any())
            {
                querySecurityService.ValidateKey(groupPredicate.Code);

                foreach(var key in sort)
                {
                    querySecurityService.ValidateKey(key.Code);
                }

                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}, {string.Join(", ", sort.Select(x => $"{x.Code} {x.Order}"))}";
            }
            else if (!string.IsNullOrEmpty(groupPredicate?.Code))
            {
                querySecurityService.ValidateKey(groupPredicate.Code);

                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}";
            }
            else if(sort.Any())
            {
                foreach (var key in sort)
                {
                    querySecurityService.ValidateKey(key.Code);
                }

                return $" ORDER BY {string.Join(", ", sort.Select(x => $"{x.Code} {x.Order}"))}";
            }

            // Reached when there is no group code and the list is empty, so every path returns an
            // ORDER BY clause.
            return "ORDER BY(SELECT 1)";
        }
    }
}
