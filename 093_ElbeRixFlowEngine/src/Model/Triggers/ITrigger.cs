/*
 * Triggers are started with an async callback that receives each value of type T, and are stopped
 * through the non-generic base.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public interface ITrigger
    {
        void Stop();
    }

    public interface ITrigger<out T> : ITrigger
    {
        void Start(Func<T,Task> onNext);
    }
}
