/*
 * Fetches the start info for a NavApp execution, or a NavAppError on failure.
 */
using System.Threading.Tasks;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public interface INavAppExecutionViewQuerist
{
    Task<Result<NavAppExecutionStartInfo, NavAppError>> GetStartInfo();
}
