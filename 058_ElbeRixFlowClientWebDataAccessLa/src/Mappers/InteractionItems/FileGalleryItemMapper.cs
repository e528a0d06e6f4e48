/*
 * Builds the web file gallery from an engine file gallery item and, on the way back, stores files
 * uploaded in the browser through the item's filing assistant. MapFrom sends references grouped by
 * row group, falling back to a flat FileReferences list when there are no groups; each reference
 * carries IsNew from the item's IsAdded check. MapTo only adds files: references whose name
 * already exists in the item's Value are skipped, and nothing is removed.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class FileGalleryItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "fileGallery";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is FileGalleryItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is FileGalleryControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (FileGalleryItem)from;
            var fileReferenceRowGroups = new List<WebFileReferenceGroup>();
            // Each row group becomes one web group labelled with its GroupText, keeping the order
            // of the rows and of their references.
            foreach (FileReferenceRow fileReferenceRowGroup in inputItem.FileReferenceRowGroup.FileReferenceRows)
            {
                var listItem = new WebFileReferenceGroup(fileReferenceRowGroup.FileReferences.Select(x =>
                              new WebFileReference
                              {
                                  Name = x.Name,
                                  IsNew = inputItem.IsAdded(x),
                                  Identifier = x.Identifier()
                              }), fileReferenceRowGroup.GroupText);
                fileReferenceRowGroups.Add(listItem);
            }
            var outputItem = new FileGalleryControl()
            {
                AutoShow = inputItem.AutoShow,
                Groups = fileReferenceRowGroups.ToArray(),
                Prompt = inputItem.Prompt,
                Type = type,
                AllowAdd = inputItem.AllowAdd,
                AllowAddMany = inputItem.AllowAddMany,
                AllowedSuffixes = inputItem.AllowedSuffixes.ToList(),
                TemplateId = inputItem.Template.Identity,
                AskImageSize = inputItem.Template.AskImageSize,
                SelectedImageSizeMode = Convert.ToInt32(inputItem.Template.SelectedImageSizeMode)
            };
            // With no groups to show, the item's Value list is copied flat into FileReferences
            // instead.
            if (outputItem.Groups.Length == 0 || outputItem.Groups == null)
            {
                foreach (FileReference fileReference in inputItem.Value)
                {
                    outputItem.FileReferences.Add(new WebFileReference
                    {
                        Name = fileReference.Name,
                        IsNew = inputItem.IsAdded(fileReference),
                        Identifier = fileReference.Identifier()
                    });
                }
            }
            return outputItem;
        }
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            if (from is FileGalleryControl webFileGalleryControl && to is FileGalleryItem fileGalleryInput)
            {
                foreach (WebFileReference webFile in webFileGalleryControl.FileReferences)
                {
                    // Matching is by name only, so an upload that shares a name with an existing
                    // file is ignored.
                    if (!fileGalleryInput.Value.Exists(x => x.Name == webFile.Name))
                    {
                        // The asynchronous create runs on the thread pool and is waited for, so
                        // MapTo stays synchronous; the callback copies the uploaded file's content
                        // into the stream that the filing assistant supplies.
                        fileGalleryInput.Value.Add(
                            Task.Run(() => fileGalleryInput.FilingAssistant.CreateFile(webFile.Name, async s => await webFile.File.CopyToAsync(s))).GetAwaiter().GetResult());
                    }
                }
            }
        }
    }
}
