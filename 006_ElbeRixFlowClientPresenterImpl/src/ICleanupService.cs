/*
 * An asynchronous clean, plus a settable callback for after cleaning.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl;
public interface ICleanupService
{
    Task Clean();
    void SetAfterCleanCallback(Action afterCleanCallback);
}
