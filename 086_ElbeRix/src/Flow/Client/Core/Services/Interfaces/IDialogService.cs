/*
 * The one-button dialog completes without a result, and the two-button one yields a bool.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IDialogService
    {
        Task ShowDialog(string title, string message, string acceptText);
        Task<bool> ShowDialog(string title, string message, string acceptText, string rejectText);
    }
}
