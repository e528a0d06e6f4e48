/*
 * Five filter builders over a Translation query, one per search operator: starts with, equals, not
 * equals, ends with and contains. Each takes a column selector string, the text to match and an
 * existing query. Each returns an IQueryable, so a caller can chain further LINQ operators onto
 * the result.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using System.Linq;
using System.Linq.Expressions;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface ITranslationSearchOperatorService
    {
        IQueryable<Translation> GetStartswithTranslation(string columnsFilter, string filterText, IQueryable<Translation> query);
        IQueryable<Translation> GetEqualsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query);
        IQueryable<Translation> GetNotEqualsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query);
        IQueryable<Translation> GetEndswithsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query);
        IQueryable<Translation> GetContainsTranslation(string columnsFilter, string filterText, IQueryable<Translation> query);
    }
}
