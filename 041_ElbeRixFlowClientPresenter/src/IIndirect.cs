/*
 * Posts actions to a target of type T and reports whether that target is initialized.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter
{
    public interface IIndirect<out T>
    {
        void Post(Action<T> action);
        bool IsInitialized();
    }
}
