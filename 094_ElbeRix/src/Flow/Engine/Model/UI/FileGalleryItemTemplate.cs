/*
 * Describes a file gallery input item whose runtime form is built from an optional table source,
 * and converts its settings to and from a packed form. Create reads every row of the source table
 * through a reader, turns each row into a FileReference, resolves the prompt for the requested
 * language and hands these to a new FileGalleryItem. Pack writes the enums as their names and the
 * source as a type-and-path string. The private unpacking constructor reverses this, mapping empty
 * strings back to a null source, NoUpload and OriginalSize.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Coding.FeatureFlags;
    using Framework.Serialization;
    using Framework.Util;
    using ElbeRix.Flow.Engine.Model.UI.Packed;
    using Runtime;
    using Runtime.Data;
    using Runtime.UI;
    using Text;
    using Variables;

    public class FileGalleryItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        /// <summary>
        /// An empty array means no restriction, which IsAnySuffixAllowed reports as true.
        /// </summary>
        private string[] allowedSuffixes;

        public FileGalleryItemTemplate(
                string outputVariableName,
                VariableUsage source,
                LocalizedTemplateString prompt,
                FileGalleryUploadMode uploadMode,
                IEnumerable<string> allowedFileSuffixes,
                ImageSizeMode selectedImageSizeMode)
            : base(outputVariableName)
        {
            this.Source = source;
            this.UploadMode = uploadMode;
            // A null prompt becomes Empty, so Create and Pack can call into Prompt without null
            // checks.
            this.Prompt = prompt ?? LocalizedTemplateString.Empty;
            // Create builds its own list of references and does not read or fill this one.
            this.FileReferences = new List<FileReference>();
            // ToArray takes a snapshot, so later changes to the caller's sequence do not affect
            // the template.
            this.allowedSuffixes = allowedFileSuffixes.ToArray();
            this.SelectedImageSizeMode = selectedImageSizeMode;
        }

        public override bool IsReadOnly
        {
            get
            {
                // Only NoUpload makes the item read-only; every other upload mode leaves it
                // editable.
                return this.UploadMode == FileGalleryUploadMode.NoUpload;
            }
        }

        public LocalizedTemplateString Prompt { get; private set; }

        public List<FileReference> FileReferences { get; set; }

        /// <summary>
        /// A null source means the gallery opens with no files listed.
        /// </summary>
        private VariableUsage Source { get; set; }

        public FileGalleryUploadMode UploadMode { get; private set; }

        public ImageSizeMode SelectedImageSizeMode { get; private set; }

        public bool IsAnySuffixAllowed
        {
            get
            {
                // True when the suffix array is empty, for example after unpacking a template that
                // stored no suffixes.
                return !this.AllowedSuffixes.Any();
            }
        }

        public IEnumerable<string> AllowedSuffixes
        {
            get
            {
                return this.allowedSuffixes;
            }
        }

        public bool AskImageSize
        {
            get
            {
                // Read from the local feature set on every access rather than stored, so it is
                // neither packed nor fixed at construction.
                return FeatureSet.Local.HasFeature(FlowFeature.PictureFileResizing);
            }
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Stays empty when there is no source, giving an empty gallery.
            var fileReferences = new List<FileReference>();
            if (this.Source != null)
            {
                var source = this.Source.ResolveTrinket<TableTrinket>(trinkets);
                // ToList runs inside the using block, so every row is read before the reader is
                // disposed; a lazy Select would run after disposal.
                using (var reader = source.GetReader())
                {
                    fileReferences = reader.ToRecordTrinkets(source.FieldNames).Select(x => FileReference.FromTrinket(x)).ToList();
                }
            }

            // The prompt is resolved against the current trinkets and language each time an item
            // is created.
            var interactionItem = new FileGalleryItem(this, this.Prompt.ResolveToString(trinkets, languageCode), fileReferences, habitat, this.SelectedImageSizeMode);
            return interactionItem;
        }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // The output is always a file record named after OutputVariableName; the input
            // collection is not consulted.
            return RecordVariable.FileRecord(this.OutputVariableName);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // A null source is stored as an empty string, which the unpacking constructor maps
            // back to null.
            var packed = new PackedFileGalleryInputItemTemplate()
            {
                Prompt = packingContext.Pack(this.Prompt),
                Source = ((this.Source != null) ? this.Source.ToTypeAndPathString() : null) ?? "",
                UploadMode = this.UploadMode.ToString(),
                AllowedSuffixes = this.AllowedSuffixes.ToList(),
                TargetImageSize = this.SelectedImageSizeMode.ToString()
            };

            // The base template's fields travel in a separate parent container that the unpacking
            // constructor passes to the base.
            return packed.WithParent(base.Pack(packingContext));
        }

        private FileGalleryItemTemplate(PackedFileGalleryInputItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.Source = string.IsNullOrEmpty(packed.Source) ? null : VariableUsage.ParseWithType(packed.Source);
            // The parse is case-sensitive, so it accepts exactly the names that ToString wrote in
            // Pack; a missing mode becomes NoUpload.
            this.UploadMode = (string.IsNullOrEmpty(packed.UploadMode)) ? FileGalleryUploadMode.NoUpload : (FileGalleryUploadMode)Enum.Parse(typeof(FileGalleryUploadMode), packed.UploadMode, false);
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            this.allowedSuffixes = Monads.Return(Monads.With(packed.AllowedSuffixes, x => x.Thing), x => x.ToArray(), new string[0]);
            // A missing size mode falls back to OriginalSize, as in this example: an empty
            // TargetImageSize gives OriginalSize.
            this.SelectedImageSizeMode = string.IsNullOrEmpty(packed.TargetImageSize)
                                             ? ImageSizeMode.OriginalSize
                                             : (ImageSizeMode)Enum.Parse(typeof(ImageSizeMode), packed.TargetImageSize, false);
        }

        /// <summary>
        /// Gives packing code access to the private unpacking constructor.
        /// </summary>
        public static FileGalleryItemTemplate Unpack(PackedFileGalleryInputItemTemplate packed, PackingContext context)
        {
            return new FileGalleryItemTemplate(packed, context);
        }
    }
}
