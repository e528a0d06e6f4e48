using System;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    /// <summary>
    /// Fetches a single document by id through the shared unit of work.
    /// </summary>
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
        /// Returns whatever the repository's GetById returns for an unknown id.
        /// </summary>
        public Document GetDocument(int id)
        {
            return _documentUnitOfWork.DocumentRepository.GetById(id);
        }
    }
}
