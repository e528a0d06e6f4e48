/*
 * Generic add, update and delete contract over elements of type T.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// The in modifier makes T contravariant, so a service for a base type can be used where one
    /// for a derived type is expected.
    /// </summary>
    public interface ITranslationService<in T>
    {
        void Add(T element);
        void Update(T element);
        void Delete(T element);
    }
}
