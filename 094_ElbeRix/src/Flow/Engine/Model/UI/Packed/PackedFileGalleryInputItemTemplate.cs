/*
 * Holds the packed settings of a file gallery input item: a prompt, upload mode and source
 * strings, a list of allowed suffixes and a target image size. The properties only store and
 * return references, so the string choices listed for mode and source are not enforced in this
 * class.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedFileGalleryInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer prompt;
        private PackedString uploadMode;
        private PackedString source;
        private PackedObject<List<string>> allowedSuffixes;
        /// <summary>
        /// The size is kept as a PackedString rather than as numbers, and nothing in this class
        /// parses or checks its format.
        /// </summary>
        private PackedString targetImageSize;

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        /// <summary>
        ///     "Scan" or "Select"
        /// </summary>
        public PackedString UploadMode
        {
            get => uploadMode;
            set => uploadMode = value;
        }

        /// <summary>
        ///     "Camera" or "SharedLocation"
        /// </summary>
        public PackedString Source
        {
            get => source;
            set => source = value;
        }

        public PackedObject<List<string>> AllowedSuffixes
        {
            get => allowedSuffixes;
            set => allowedSuffixes = value;
        }

        /// <summary>
        ///     A size the image will be scaled and cropped to
        /// </summary>
        public PackedString TargetImageSize
        {
            get => targetImageSize;
            set => targetImageSize = value;
        }
    }
}
