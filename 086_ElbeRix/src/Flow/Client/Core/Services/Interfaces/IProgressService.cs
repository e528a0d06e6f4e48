/*
 * Shows progress text while a task or task factory is awaited, with or without a result. The
 * defaults are "Loading...", a timeout of 200 and a visible indicator.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IProgressService
    {
        Task<T> WaitFor<T>(Task<T> task, string text = "Loading...", int timeout = 200, bool indicator = true);
        Task WaitFor(Task task, string text = "Loading...", int timeout = 200, bool indicator = true);
        Task<T> WaitFor<T>(Func<Task<T>> task, string text = "Loading...", int timeout = 200, bool indicator = true);
        Task WaitFor(Func<Task> task, string text = "Loading...", int timeout = 200, bool indicator = true);
    }
}
