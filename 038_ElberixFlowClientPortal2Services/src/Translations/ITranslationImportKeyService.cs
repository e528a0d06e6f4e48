/*
 * Contract that takes a Translation entity and returns a key string for it.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;

namespace Elberix.Flow.Client.Portal2.Services.Translations;

public interface ITranslationImportKeyService
{
    string UpdateTranslationKey(Translation translation);
}
