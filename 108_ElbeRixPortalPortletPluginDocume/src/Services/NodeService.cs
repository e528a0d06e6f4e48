/*
 * Builds the folder tree from the repositories of a shared DocumentUnitOfWork, mapping entities
 * with AutoMapper's static Mapper. GetNodes returns one level at a time and sets HasChildren so
 * the client knows whether to expand a folder. GetTree exports the root nodes, and ImportTree
 * replaces all nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;
using AutoMapper;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public class NodeService : INodeService
    {
        private readonly DocumentUnitOfWork _documentUnitOfWork;

        public NodeService(DocumentUnitOfWork documentUnitOfWork)
        {
            if (documentUnitOfWork == null) throw new ArgumentNullException("documentUnitOfWork");
            _documentUnitOfWork = documentUnitOfWork;
        }

        public IEnumerable<NodeViewModel> GetNodes(List<Guid> flowGroupIds, int? id = default(int?))
        {

            // Holds the node ids linked to any given flow group, and a folder outside this set
            // stays hidden even when its parent is visible.
            var validNodes = _documentUnitOfWork.FlowGroupDocManRepository.Get()
                .Where(x => flowGroupIds.Contains(x.FlowGroupId))
                .Select(x => x.NodeId).Distinct().ToList();

            var nodes = new List<Node>();
            if (id != null)
            {
                // With an id, this keeps only the linked direct children of that node.
                nodes = _documentUnitOfWork.NodeRepository.Get()
                    .FirstOrDefault(x => x.Id == id).Nodes.Where(x => validNodes.Contains(x.Id)).ToList();
            }
            else
            {
                // Without an id, this keeps only linked nodes that have no parent.
                var validRoots = _documentUnitOfWork.NodeRepository.Get().Where(x => x.ParentId == null && validNodes.Contains(x.Id)).ToList();
                if (validRoots.Count > 0)
                {
                    nodes.AddRange(validRoots);
                }
            }

            var nodeViewModels = nodes.Select(Mapper.Map<NodeViewModel>).ToList();

            if (nodeViewModels.Count > 0)
            {
                // The view models were made in order from nodes, so nodes[i] is the entity behind
                // nodeViewModels[i].
                for (var i = 0; i < nodeViewModels.Count; i++)
                {
                    var nodeViewModel = nodeViewModels[i];
                    var children = nodes[i].Nodes;
                    // Only linked children count: a folder with three subfolders, none of them
                    // linked, gets HasChildren false.
                    nodeViewModel.HasChildren = children.Count(x => validNodes.Contains(x.Id)) > 0;
                    nodeViewModels[i].spriteCssClass = id == null ? "rootfolder" : "folder";
                }
            }

            return nodeViewModels;
        }

        public IEnumerable<NodeViewModelImport> GetTree()
        {
            var nodes = _documentUnitOfWork.NodeRepository.Get().Where(x => x.ParentId == null).ToList();
            return nodes.Select(Mapper.Map<NodeViewModelImport>);
        }

        public void ImportTree(IEnumerable<NodeViewModelImport> nodes)
        {
            // Mapping runs before the delete, so a mapping error throws while the old tree is
            // still in place.
            var list = nodes.Select(Mapper.Map<Node>).ToList();
            // The bulk delete removes every Node row, so an import replaces the tree instead of
            // merging into it.
            _documentUnitOfWork.GetSession().CreateQuery("DELETE Node").ExecuteUpdate();
            _documentUnitOfWork.NodeRepository.Add(list);
        }
    }
}
