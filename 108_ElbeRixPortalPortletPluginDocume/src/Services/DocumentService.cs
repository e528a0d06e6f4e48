/*
 * Loads one document by id and returns it only when its folder is linked to at least one of the
 * caller's groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public class DocumentService : IDocumentService
    {
        private readonly DocumentUnitOfWork _documentUnitOfWork;

        public DocumentService(DocumentUnitOfWork documentUnitOfWork)
        {
            if (documentUnitOfWork == null)
                throw new ArgumentNullException("documentUnitOfWork");
            _documentUnitOfWork = documentUnitOfWork;
        }

        /// <summary>
        /// Returns null for an unknown id and for a document whose folder none of the given groups may
        /// see.
        /// </summary>
        public Document GetDocument(int id, IList<Guid> flowGroupIds)
        {
            var document = _documentUnitOfWork.DocumentRepository.GetById(id);
            // The group check needs the document's folder id, so it runs only after the load. A
            // missing document skips the check and comes back as null.
            if (document != null && !_documentUnitOfWork.FlowGroupDocManRepository.Get().Any(x => flowGroupIds.Contains(x.FlowGroupId) && x.NodeId == document.NodeId))
                return null;
            return document;
        }
    }
}
