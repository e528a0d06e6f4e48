using System;
using System.Collections.Generic;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public interface IDocumentService
    {
        /// <summary>
        /// Looks up one document by its id, if one of the given flow groups may see its folder.
        /// </summary>
        Document GetDocument(int id, IList<Guid> flowGroupIds);
    }
}
