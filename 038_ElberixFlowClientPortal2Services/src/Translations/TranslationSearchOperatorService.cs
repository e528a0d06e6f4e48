/*
 * Filters a queryable of Translation rows with one text operator (starts with, equals, not equals,
 * ends with or contains) applied to the columns named in a column-filter string. Each method
 * follows the same path. A null filter string returns an empty query. Otherwise it builds one
 * Where query per column keyword found, concatenates them in a fixed order, and then keeps the
 * first row for each TranslationKey. The result stays an IQueryable, so nothing runs until the
 * caller enumerates it.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Holds no state, so the methods can be called in any order and on any number of queries.
    /// </summary>
    public class TranslationSearchOperatorService : ITranslationSearchOperatorService
    {
        /// <summary>
        /// Column keywords are found by substring search, so separators and their order do not
        /// matter. For example, "Default,NavigationItem" builds two queries. Text that matches no
        /// keyword builds none, and the result is then empty.
        /// </summary>
        public IQueryable<Translation> GetStartswithTranslation(string columnsFilter, string filterText, IQueryable<Translation> query)
        {
            if (columnsFilter == null)
            {
                // A null column filter returns an empty in-memory query without touching the
                // source query.
                return Enumerable.Empty<Translation>().AsQueryable();
            }

            var queryList = new List<IQueryable<Translation>>();
            // This empty query is the starting value for the concatenation loop, so a filter that
            // selects no column yields no rows.
            IQueryable<Translation> translationQuery = Enumerable.Empty<Translation>().AsQueryable();
            if (columnsFilter.Contains("Default"))
            {
                // The keyword "Default" selects the OriginalValue column, not a column with that
                // name.
                queryList.Add(query.Where(x => x.OriginalValue.StartsWith(filterText)));
            }

            if (columnsFilter.Contains("PortletContainer"))
            {
                queryList.Add(query.Where(x => x.PortletContainerTitle.StartsWith(filterText)));
            }

            if (columnsFilter.Contains("NavigationItem"))
            {
                queryList.Add(query.Where(x => x.NavigationItemTitle.StartsWith(filterText)));
            }

            // "PortletContainer" also contains "Portlet", so the container name is removed first
            // and selecting only the container column does not select PortletTitle.
            if (columnsFilter.Replace("PortletContainer", string.Empty).Contains("Portlet"))
            {
                queryList.Add(query.Where(x => x.PortletTitle.StartsWith(filterText)));
            }

            // Concat keeps duplicates, so a row that matches in two selected columns appears twice
            // at this point. The grouping below removes the extra copy.
            foreach (var queryPart in queryList)
            {
                translationQuery = translationQuery.Concat(queryPart);
            }

            // Grouping by TranslationKey leaves one row per key. The row kept is the first in
            // concatenation order: Default, then PortletContainer, NavigationItem and Portlet.
            return translationQuery.GroupBy(x => x.TranslationKey).Select(y => y.First());
        }

        /// <summary>
        /// When run in memory, string.Equals is ordinal and case-sensitive. A database provider may
        /// apply its own collation instead.
        /// </summary>
        public IQueryable<Translation> GetEqualsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query)
        {
            if (columnsFilter == null)
            {
                return Enumerable.Empty<Translation>().AsQueryable();
            }

            var queryList = new List<IQueryable<Translation>>();
            IQueryable<Translation> translationQuery = Enumerable.Empty<Translation>().AsQueryable();
            if (columnsFilter.Contains("Default"))
            {
                queryList.Add(query.Where(x => x.OriginalValue.Equals(filterText)));
            }

            if (columnsFilter.Contains("PortletContainer"))
            {
                queryList.Add(query.Where(x => x.PortletContainerTitle.Equals(filterText)));
            }

            if (columnsFilter.Contains("NavigationItem"))
            {
                queryList.Add(query.Where(x => x.NavigationItemTitle.Equals(filterText)));
            }

            // As above, "PortletContainer" alone does not select PortletTitle.
            if (columnsFilter.Replace("PortletContainer", string.Empty).Contains("Portlet"))
            {
                queryList.Add(query.Where(x => x.PortletTitle.Equals(filterText)));
            }

            foreach (var queryPart in queryList)
            {
                translationQuery = translationQuery.Concat(queryPart);
            }

            return translationQuery.GroupBy(x => x.TranslationKey).Select(y => y.First());
        }

        /// <summary>
        /// Each selected column is negated on its own and the results are combined, so a row is
        /// kept if any selected column differs from filterText. For example, with
        /// "Default,Portlet", a row whose OriginalValue equals the text but whose PortletTitle does
        /// not is still returned.
        /// </summary>
        public IQueryable<Translation> GetNotEqualsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query)
        {
            if (columnsFilter == null)
            {
                return Enumerable.Empty<Translation>().AsQueryable();
            }

            var queryList = new List<IQueryable<Translation>>();
            IQueryable<Translation> translationQuery = Enumerable.Empty<Translation>().AsQueryable();
            if (columnsFilter.Contains("Default"))
            {
                queryList.Add(query.Where(x => !x.OriginalValue.Equals(filterText)));
            }

            if (columnsFilter.Contains("PortletContainer"))
            {
                queryList.Add(query.Where(x => !x.PortletContainerTitle.Equals(filterText)));
            }

            if (columnsFilter.Contains("NavigationItem"))
            {
                queryList.Add(query.Where(x => !x.NavigationItemTitle.Equals(filterText)));
            }

            // As above, "PortletContainer" alone does not select PortletTitle.
            if (columnsFilter.Replace("PortletContainer", string.Empty).Contains("Portlet"))
            {
                queryList.Add(query.Where(x => !x.PortletTitle.Equals(filterText)));
            }

            foreach (var queryPart in queryList)
            {
                // Because every part comes from the same source query, the combined query can be
                // translated as a whole when that source is a database query.
                translationQuery = translationQuery.Concat(queryPart);
            }

            return translationQuery.GroupBy(x => x.TranslationKey).Select(y => y.First());
        }

        /// <summary>
        /// Same structure as GetStartswithTranslation, with only the suffix test changed.
        /// </summary>
        public IQueryable<Translation> GetEndswithsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query)
        {
            if (columnsFilter == null)
            {
                return Enumerable.Empty<Translation>().AsQueryable();
            }

            var queryList = new List<IQueryable<Translation>>();
            IQueryable<Translation> translationQuery = Enumerable.Empty<Translation>().AsQueryable();
            if (columnsFilter.Contains("Default"))
            {
                queryList.Add(query.Where(x => x.OriginalValue.EndsWith(filterText)));
            }

            if (columnsFilter.Contains("PortletContainer"))
            {
                queryList.Add(query.Where(x => x.PortletContainerTitle.EndsWith(filterText)));
            }

            if (columnsFilter.Contains("NavigationItem"))
            {
                queryList.Add(query.Where(x => x.NavigationItemTitle.EndsWith(filterText)));
            }

            // As above, "PortletContainer" alone does not select PortletTitle.
            if (columnsFilter.Replace("PortletContainer", string.Empty).Contains("Portlet"))
            {
                queryList.Add(query.Where(x => x.PortletTitle.EndsWith(filterText)));
            }

            foreach (var queryPart in queryList)
            {
                translationQuery = translationQuery.Concat(queryPart);
            }

            return translationQuery.GroupBy(x => x.TranslationKey).Select(y => y.First());
        }

        /// <summary>
        /// The operator here is a substring test on each selected column. The column keywords are
        /// still detected by substring search in columnsFilter, as in the other methods.
        /// </summary>
        public IQueryable<Translation> GetContainsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query)
        {
            if (columnsFilter == null)
            {
                return Enumerable.Empty<Translation>().AsQueryable();
            }

            var queryList = new List<IQueryable<Translation>>();
            IQueryable<Translation> translationQuery = Enumerable.Empty<Translation>().AsQueryable();
            if (columnsFilter.Contains("Default"))
            {
                queryList.Add(query.Where(x => x.OriginalValue.Contains(filterText)));
            }

            if (columnsFilter.Contains("PortletContainer"))
            {
                queryList.Add(query.Where(x => x.PortletContainerTitle.Contains(filterText)));
            }

            if (columnsFilter.Contains("NavigationItem"))
            {
                queryList.Add(query.Where(x => x.NavigationItemTitle.Contains(filterText)));
            }

            // As above, "PortletContainer" alone does not select PortletTitle.
            if (columnsFilter.Replace("PortletContainer", string.Empty).Contains("Portlet"))
            {
                queryList.Add(query.Where(x => x.PortletTitle.Contains(filterText)));
            }

            foreach (var queryPart in queryList)
            {
                translationQuery = translationQuery.Concat(queryPart);
            }

            // As in the other methods, deduplication by TranslationKey happens last, so a row that
            // matches through several columns is returned only once.
            return translationQuery.GroupBy(x => x.TranslationKey).Select(y => y.First());
        }
    }
}
