/*
 * Contract for listing documents with a DocListPagination value: node ids visible to flow groups,
 * then the documents in those nodes and their total count.
 */
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public interface IDocListService
    {
        IEnumerable<int> GetNodeIds(IList<Guid> flowGroupIds, DocListPagination docListPagination);
        IEnumerable<Document> GetDocuments(IList<int> nodeIds, DocListPagination docListPagination);
        int GetTotal(IList<int> nodeIds, DocListPagination docListPagination);
    }
}
