/*
 * Declares one call that returns the next counter value for a given unique identifier string.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
    public interface IUniqueIdentifierService
    {
        int GetNextMaxCounter(string uniqueIdentifier);
    }
}
