/*
 * Registers an async callback returning a Task.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ISubscribableAsync
    {
        void Subscribe(Func<Task> func);
    }
}
