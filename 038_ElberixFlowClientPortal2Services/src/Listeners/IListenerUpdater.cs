/*
 * Declares the operation that removes listeners tied to a given id.
 */
namespace Elberix.Flow.Client.Portal2.Services.Listeners
{
    public interface IListenerUpdater
    {
        void DeleteListeners(int id);
    }
}
