/*
 * Contract for reading the folder nodes that flow groups may see, and for exporting or replacing
 * the whole tree.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public interface INodeService
    {
        IEnumerable<NodeViewModel> GetNodes(List<Guid> flowGroupIds, int? id = null);
        IEnumerable<NodeViewModelImport> GetTree();
        void ImportTree(IEnumerable<NodeViewModelImport> nodes);
    }
}
