/*
 * Builds an ORDER BY clause from an optional group column followed by every entry of the sort
 * list, validating each code with one shared QuerySecurityService before it is written into the
 * SQL. With no group code and an empty list it returns "ORDER BY null".
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryBuilders.Sort
{
    public class OracleSortPredicateBuilder
    {
        public string StringifySortPredicate(GroupPredicateDto groupPredicate, List<SortPredicateDto> sort)
        {
            var querySecurityService = new QuerySecurityService();

            // sort must not be null, since Any throws ArgumentNullException on null; unlike
            // Db2SortPredicateBuilder, this test counts entries even when their Code is empty.
            if (!string.IsNullOrEmpty(groupPredicate?.Code) && sort.Any())
            {
                foreach (var key in sort)
                {
                    querySecurityService.ValidateKey(key.Code);
                }

                querySecurityService.ValidateKey(groupPredicate.Code);

                // Example: group Region with sort entries Name and Id gives " ORDER BY Region
                // <order>, Name <order>, Id <order>".
                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}, {string.Join(", ", sort.Select(x => $"{x.Code} {x.Order}"))}";
            }
            else if (!string.IsNullOrEmpty(groupPredicate?.Code))
            {
                querySecurityService.ValidateKey(groupPredicate.Code);

                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}";
            }
            else if (sort.Any())
            {
                foreach (var key in sort)
                {
                    querySecurityService.ValidateKey(key.Code);
                }

                return $" ORDER BY {string.Join(", ", sort.Select(x => $"{x.Code} {x.Order}"))}";
            }

            return "ORDER BY null";
        }
    }
}
