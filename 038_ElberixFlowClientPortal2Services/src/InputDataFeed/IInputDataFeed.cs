/*
 * Declares a single synchronous Load call that takes no arguments and returns nothing.
 */
namespace Elberix.Flow.Client.Portal2.Services.InputDataFeed;

public interface IInputDataFeed
{
    void Load();
}
