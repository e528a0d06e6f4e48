/*
 * Builds an ORDER BY clause from an optional group column followed by the first sort entry only,
 * passing each code to QuerySecurityService.ValidateKey before writing it into the SQL. With
 * neither code present it orders by a constant subquery, so no path returns an empty string.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.Security;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.Query.QueryBuilders.Sort
{
    public class Db2SortPredicateBuilder
    {
        public string StringifySortPredicate(GroupPredicateDto groupPredicate, List<SortPredicateDto> sort)
        {
            // FirstOrDefault throws ArgumentNullException when sort is null and returns null for
            // an empty list; entries after the first never reach the clause.
            var sortKey = sort.FirstOrDefault();

            if (!string.IsNullOrEmpty(groupPredicate?.Code) && !string.IsNullOrEmpty(sortKey?.Code))
            {
                new QuerySecurityService().ValidateKey(groupPredicate.Code);
                new QuerySecurityService().ValidateKey(sortKey.Code);

                // Example: group Code "Region" and first sort Code "Name" give " ORDER BY Region
                // <order>, Name <order>", each Order formatted by the interpolation.
                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}, {sortKey.Code} {sortKey.Order}";
            }
            else if (!string.IsNullOrEmpty(groupPredicate?.Code))
            {
                new QuerySecurityService().ValidateKey(groupPredicate.Code);

                return $" ORDER BY {groupPredicate.Code} {groupPredicate.Order}";
            }
            else if(!string.IsNullOrEmpty(sortKey?.Code))
            {
                new QuerySecurityService().ValidateKey(sortKey.Code);

                return $" ORDER BY {sortKey.Code} {sortKey.Order}";
            }

            return "ORDER BY(SELECT 1 FROM sysibm.sysdummy1)";
        }
    }
}
