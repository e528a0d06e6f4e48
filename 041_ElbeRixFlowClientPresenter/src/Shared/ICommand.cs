/*
 * Basic command with one awaitable Run taking no argument.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ICommand
    {
        Task Run();
    }
}
