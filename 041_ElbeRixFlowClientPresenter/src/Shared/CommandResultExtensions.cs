/*
 * Tests a command result, or the eventual result of a task, for the Success or Error value; any
 * other value makes both checks false.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class CommandResultExtensions
    {
        public static bool IsSuccess(this CommandResult commandResult)
        {
            return commandResult == CommandResult.Success;
        }

        /// <summary>
        /// Maps the task through Select with the synchronous check and awaits the mapped task.
        /// </summary>
        public static async Task<bool> IsSuccess(this Task<CommandResult> task)
        {
            return (await task.Select(c => c.IsSuccess()));
        }

        public static bool IsError(this CommandResult commandResult)
        {
            return commandResult == CommandResult.Error;
        }

        public static async Task<bool> IsError(this Task<CommandResult> task)
        {
            return (await task.Select(c => c.IsError()));
        }
    }
}
