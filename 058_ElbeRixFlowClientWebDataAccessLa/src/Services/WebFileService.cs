/*
 * Serves and deletes files held by a job's file gallery items, inside the web session's Work call
 * for the job identity. Both methods find the gallery the same way: they search the job's current
 * interaction items first, then the items of each pinned step in its trail, and take the first
 * gallery whose template identity equals templateId.
 */
using ElbeRix.Flow.Client.Runtime;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public class WebFileService: IWebFileService
    {
        public Stream Get(IWebSession webSession, string jobIdentity, Guid templateId, string name)
        {
            return webSession.Work(jobIdentity, job =>
            {
                var allFileGalleryItems = job.InteractionItems.OfType<FileGalleryItem>().Concat(job.Trail.OfType<PinnedStepInstance>().SelectMany(x => x.InteractionItems.OfType<FileGalleryItem>()));

                // Only the first match is used. Because current items come first in the
                // concatenation, a template present both now and in a pinned step resolves to the
                // current one.
                var selectedGallery = allFileGalleryItems.FirstOrDefault(x => x.Template.Identity == templateId);

                if (selectedGallery != null)
                {
                    var fileReferenceRows = selectedGallery.FileReferenceRowGroup.FileReferenceRows;
                    // When the gallery has reference rows, the name is searched across every row's
                    // references; otherwise the gallery's own value list is searched. Either way,
                    // the lookup and Read run on the thread pool while the caller blocks for the
                    // result.
                    if (fileReferenceRows.Any())
                    {
                        return Task.Run(() =>
                            {
                                var fileReferenceRow = fileReferenceRows.SelectMany(x => x.FileReferences).FirstOrDefault(y => y.Name == name);
                                return fileReferenceRow?.Read();
                            }).GetAwaiter().GetResult();
                    }

                    return Task.Run(() =>
                    {
                        var fileReferenceRow = selectedGallery.Value.FirstOrDefault(x => x.Name == name);
                        return fileReferenceRow?.Read();
                    }).GetAwaiter().GetResult();
                }

                return null;
            });
        }

        public bool Delete(IWebSession webSession, string jobIdentity, Guid templateId, string name)
        {
            return webSession.Work(jobIdentity, job =>
            {
                var allFileGalleryItems = job.InteractionItems.OfType<FileGalleryItem>().Concat(job.Trail.OfType<PinnedStepInstance>().SelectMany(x => x.InteractionItems.OfType<FileGalleryItem>()));


                var selectedGallery = allFileGalleryItems.FirstOrDefault(x => x.Template.Identity == templateId);

                if (selectedGallery != null)
                {
                    // Only entries that match the name and that the gallery reports as added are
                    // removed. ToList copies them first, so Value is not changed while it is being
                    // enumerated. True is returned whenever the gallery exists, even if nothing
                    // was removed.
                    var toRemove = selectedGallery.Value.Where(x => x.Name == name && selectedGallery.IsAdded(x)).ToList();

                    toRemove.ForEach(i => selectedGallery.Value.Remove(i));
                    return true;
                }

                return false;
            });
        }
    }
}
