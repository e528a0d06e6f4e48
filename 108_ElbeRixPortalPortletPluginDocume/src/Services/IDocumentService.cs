using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public interface IDocumentService
    {
        /// <summary>
        /// Looks up one document by its id.
        /// </summary>
        Document GetDocument(int id);
    }
}
