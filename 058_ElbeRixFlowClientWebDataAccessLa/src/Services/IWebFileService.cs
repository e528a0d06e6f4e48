/*
 * Reads or deletes a job's file, found by template id and name; Delete reports the outcome as a
 * bool.
 */
using System;

using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
     public interface IWebFileService
     {
        System.IO.Stream Get(IWebSession webSession, string jobIdentity, Guid templateId, string name);

        bool Delete(IWebSession webSession, string jobIdentity, Guid templateId, string name);
    }
}
