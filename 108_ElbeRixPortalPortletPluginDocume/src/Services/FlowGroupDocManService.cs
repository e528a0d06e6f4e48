/*
 * Reads and saves which folders a group is linked to. GetFlowGroupNodes maps each root folder into
 * a view-model tree and marks the nodes the group links. SaveGroup makes the stored links match a
 * given id list by deleting extra links and adding missing ones, then commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;
using ElbeRix.Portal.Misc.Extensions;
using System.Collections;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public class FlowGroupDocManService : IFlowGroupDocManService
    {
        private readonly DocumentUnitOfWork _documentUnitOfWork;

        public FlowGroupDocManService(DocumentUnitOfWork documentUnitOfWork)
        {
            if (documentUnitOfWork == null)
                throw new ArgumentNullException("documentUnitOfWork");
            _documentUnitOfWork = documentUnitOfWork;
        }

        public List<FlowGroupDocManViewModel> GetFlowGroupNodes(Guid gid)
        {
            var roots = _documentUnitOfWork.NodeRepository.Get().Where(x => x.ParentId == null).ToList();

            var items = new List<FlowGroupDocManViewModel>();

            if (roots.Count > 0)
            {
                foreach (var node in roots)
                {
                    var item = AutoMapper.Mapper.Map<FlowGroupDocManViewModel>(node);
                    // Roots replace the constructor's default "folder" sprite with "rootfolder".
                    item.SpriteCssClass = "rootfolder";
                    // Reads the group's linked folder ids; the query does not depend on the root,
                    // so it repeats once per root.
                    var nodeIds = _documentUnitOfWork.FlowGroupDocManRepository.Get().Where(x => x.FlowGroupId == gid).Select(x => x.NodeId).ToList();
                    SetTree(nodeIds, item);
                    items.Add(item);
                }

            }
            return items;
        }

        /// <summary>
        /// Walks the tree depth first and sets IsSelected on each node whose id is in nodeIds; it
        /// never clears a flag.
        /// </summary>
        void SetTree(ICollection<int> nodeIds, FlowGroupDocManViewModel node)
        {
            if (nodeIds.Contains(node.Id))
            {
                node.IsSelected = true;
            }

            // Recursion stops at a node without children.
            if (node.Nodes.IsNullOrEmpty()) return;

            foreach (var child in node.Nodes)
            {
                SetTree(nodeIds, child);
            }
        }

        public void SaveGroup(Guid gid, List<int> nodeIds)
        {
            // Links of this group whose folder is not in nodeIds are deleted.
            var itemsToRemove = _documentUnitOfWork.FlowGroupDocManRepository.Get().Where(x => x.FlowGroupId == gid && !nodeIds.Contains(x.NodeId)).ToList();
            _documentUnitOfWork.FlowGroupDocManRepository.Delete(itemsToRemove);

            var toCheck = _documentUnitOfWork.FlowGroupDocManRepository.Get().Where(x => x.FlowGroupId == gid && nodeIds.Contains(x.NodeId)).Select(x => x.NodeId).ToList();

            // Only ids without a stored link get a new row. For example, stored {1,2} and given
            // {2,3}: 1 is deleted, 2 is kept and 3 is added.
            foreach (var nodeId in nodeIds.Where(id => !toCheck.Contains(id)))
            {
                _documentUnitOfWork.FlowGroupDocManRepository.Add(new FlowGroupDocMan { FlowGroupId = gid, NodeId = nodeId });
            }

            // The deletes and adds are persisted by this one Commit call after both steps.
            _documentUnitOfWork.Commit(); 
        }
    }
}
