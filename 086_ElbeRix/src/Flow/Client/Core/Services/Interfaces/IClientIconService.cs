/*
 * Resolves icon names to paths, with or without a size, and loads icons for a set of workflows
 * through the client service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IClientIconService
    {
        string GetIconPath(string iconName);
        string GetIconPath(string iconName, int iconSize);
        Task LoadIconsAsync(IEnumerable<WorkflowInfoViewModel> workFlows, IFlowClientService clientService, int iconSize);
    }
}
