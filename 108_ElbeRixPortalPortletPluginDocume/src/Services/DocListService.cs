/*
 * Serves a paged, optionally searched document list limited to folders that a set of groups may
 * see. GetNodeIds first turns group ids into folder ids under a base hierarchy path. GetDocuments
 * and GetTotal then take those folder ids and apply the same filter. One returns a single page and
 * the other the full match count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public class DocListService : IDocListService
    {
        private readonly DocumentUnitOfWork _documentUnitOfWork;

        public DocListService(DocumentUnitOfWork documentUnitOfWork)
        {
            if (documentUnitOfWork == null)
                throw new ArgumentNullException("documentUnitOfWork");
            _documentUnitOfWork = documentUnitOfWork;
        }

        public IEnumerable<Document> GetDocuments(IList<int> nodeIds, DocListPagination docListPagination)
        {
            // A non-empty search matches a document whose title or any property value contains the
            // text. A null or empty search keeps every document in the folders.
            if (!string.IsNullOrEmpty(docListPagination.Search))
            {
                // Skips StartIndex matches, then takes PageSize; for example, StartIndex 20 and
                // PageSize 10 give matches 21 to 30.
                return _documentUnitOfWork.DocumentRepository.Get().Where(x => nodeIds.Contains(x.NodeId) && (x.Title.Contains(docListPagination.Search) || x.Properties.Any(i => i.PropertyValue.Contains(docListPagination.Search)))).Skip(docListPagination.StartIndex).Take(docListPagination.PageSize);
            }
            return _documentUnitOfWork.DocumentRepository.Get().Where(x => nodeIds.Contains(x.NodeId)).Skip(docListPagination.StartIndex).Take(docListPagination.PageSize);
        }

        /// <summary>
        /// Uses the same filter as GetDocuments but ignores StartIndex and PageSize, so the count
        /// covers matches on all pages.
        /// </summary>
        public int GetTotal(IList<int> nodeIds, DocListPagination docListPagination)
        {
            if (!string.IsNullOrEmpty(docListPagination.Search))
            {
                return _documentUnitOfWork.DocumentRepository.Get().Where(x => nodeIds.Contains(x.NodeId) && (x.Title.Contains(docListPagination.Search) || x.Properties.Any(i => i.PropertyValue.Contains(docListPagination.Search)))).Count();
            }
            return _documentUnitOfWork.DocumentRepository.Get().Where(x => nodeIds.Contains(x.NodeId)).Count();
        }

        public IEnumerable<int> GetNodeIds(IList<Guid> flowGroupIds, DocListPagination docListPagination)
        {
            // Holds the folder ids linked to any of the given groups, with duplicates removed; it
            // is used inside the node filters below.
            var validNodes = _documentUnitOfWork.FlowGroupDocManRepository.Get().Where(x => flowGroupIds.Contains(x.FlowGroupId)).Select(x => x.NodeId).Distinct();
            string hierarchyPath = null;
            // An explicit HierarchyPath wins; otherwise the path of the folder whose id equals
            // StartNodeValue is used.
            if (string.IsNullOrEmpty(docListPagination.HierarchyPath))
            {
                var dmNodeFirstOrDefault = _documentUnitOfWork.NodeRepository.Get().FirstOrDefault(x => x.Id == docListPagination.StartNodeValue);
                if (dmNodeFirstOrDefault != null)
                {
                    hierarchyPath = dmNodeFirstOrDefault.HierarchyPath;
                }
            }
            else
            {
                hierarchyPath = docListPagination.HierarchyPath;
            }
            // An unknown start folder or an empty path yields no folder ids, so the document
            // queries match nothing.
            if (string.IsNullOrEmpty(hierarchyPath))
            {
                return new List<int>();
            }

            // With subfolders, every linked folder whose path begins with the base path counts;
            // without them, only linked folders with exactly that path count.
            if (docListPagination.IncludeSubFolders)
                return _documentUnitOfWork.NodeRepository.Get().Where(x => validNodes.Contains(x.Id) && x.HierarchyPath.StartsWith(hierarchyPath)).Select(x => x.Id).ToList();
            else
                return _documentUnitOfWork.NodeRepository.Get().Where(x => validNodes.Contains(x.Id) && x.HierarchyPath == hierarchyPath).Select(x => x.Id).ToList();
        }
    }
}
