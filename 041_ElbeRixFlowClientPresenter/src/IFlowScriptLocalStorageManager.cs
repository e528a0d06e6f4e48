/*
 * A single asynchronous operation that clears script local storage.
 */
namespace ElbeRix.Flow.Client.Presenter;

public interface IFlowScriptLocalStorageManager
{
    ValueTask ClearLocalStorage();
}
