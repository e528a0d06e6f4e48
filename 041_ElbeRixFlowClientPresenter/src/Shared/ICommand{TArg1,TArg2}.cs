/*
 * Awaitable command with two contravariant arguments.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ICommand<in TArg1, in TArg2>
    {
        Task Run(TArg1 arg1, TArg2 arg2);
    }
}
