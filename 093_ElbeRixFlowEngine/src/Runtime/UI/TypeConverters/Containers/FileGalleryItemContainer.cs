/*
 * Holds a file gallery input's prompt, auto-show flag, file reference row group, current files,
 * the Guids of the files present at the start, the upload image size mode and the parent input
 * container.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Model.UI;

    public class FileGalleryItemContainer
    {
        public FileGalleryItemContainer(
            string prompt,
            bool autoshow,
            FileReferenceRowGroup fileReferenceRowGroup,
            IEnumerable<FileReference> value,
            IEnumerable<Guid> initFileReferenceIdentifiers,
            ImageSizeMode uploadSizeMode,
            InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.AutoShow = autoshow;
            this.FileReferenceRowGroup = fileReferenceRowGroup;
            this.Value = value;
            // ToArray snapshots the identifiers, so later changes to the source sequence do not
            // reach InitialFileIdentifiers, and a null argument throws ArgumentNullException here.
            // Value, by contrast, is stored as the given sequence without copying.
            this.InitialFileIdentifiers = initFileReferenceIdentifiers.ToArray();
            this.UploadImageSize = uploadSizeMode;
            this.Parent = parent;
        }

        public FileReferenceRowGroup FileReferenceRowGroup { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }

        public string Prompt { get; private set; }

        public IEnumerable<FileReference> Value { get; private set; }

        public Guid[] InitialFileIdentifiers { get; private set; }

        public ImageSizeMode UploadImageSize { get; private set; }

        public bool AutoShow { get; private set; }
    }
}
