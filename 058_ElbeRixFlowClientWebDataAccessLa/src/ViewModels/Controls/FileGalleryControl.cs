/*
 * File gallery view model: grouped and flat file references, flags for adding one or many files
 * and auto-showing, a template Guid, the allowed file suffixes, and image size settings held as an
 * int mode and an int size.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class FileGalleryControl : WebBaseControl
    {
        public WebFileReferenceGroup[] Groups { get; set; }
        public List<WebFileReference> FileReferences { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowAddMany { get; set; }
        public Guid TemplateId { get; set; }
        public bool AutoShow { get; set; }
        public List<String> AllowedSuffixes { get; set; }
        public bool AskImageSize { get; set; }
        public int SelectedImageSizeMode { get; set; }
        public int UserDefinedSize { get; set; }

        public FileGalleryControl() : base()
        {
            // Groups is not set here and stays null until assigned, while these two lists start
            // empty.
            this.FileReferences = new List<WebFileReference>();
            this.AllowedSuffixes = new List<string>();
        }
    }
}
