/*
 * Packed file gallery input. It holds a container for a file reference row group, a prompt, a list
 * value, the initial file ids and an upload image size string.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedFileGalleryItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackingContainer FileReferenceRowGroup
        {
            get;
            set;
        }

        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedList Value
        {
            get;
            set;
        }

        /// <summary>
        /// The initial files are a PackedObject over a Guid list, while Value is a PackedList.
        /// </summary>
        public PackedObject<List<Guid>> InitialFiles
        {
            get;
            set;
        }

        public PackedString UploadImageSize
        {
            get;
            set;
        }
    }
}
