/*
 * Declares building a unique identifier from a title and the current identifier, backed by a
 * settable IUniqueIdentifierService.
 */
namespace Elberix.Flow.Client.Portal2.Services
{

  public interface IUniqueIdentifierProvider
  {
    string CreateUniqueIdentifier(string title, string currentUniqueIdentifier);

    void SetUniqueIdentifierProvider(IUniqueIdentifierService uniqueIdentifierService);
  }
}
