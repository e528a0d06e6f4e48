/*
 * Awaitable command with one contravariant argument.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ICommand<in TArg>
    {
        Task Run(TArg arg);
    }
}
