/*
 * Defines the template for a file gallery input item: it holds the settings and, at run time,
 * builds a live gallery item from them. A template is created in one of three ways: from explicit
 * arguments, from a container, or by unpacking a packed form. Pack and Unpack convert between the
 * template and its packed form, writing enums as names and parsing them back. Create resolves the
 * optional source table into file references and, if a group field is set, into row groups. It
 * then resolves the prompt for the requested language and passes everything to a new
 * FileGalleryItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class FileGalleryItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The item counts as read-only exactly when uploads are off, so its upload mode alone
        /// decides this.
        /// </summary>
        public override bool IsReadOnly => UploadMode == FileGalleryUploadMode.NoUpload;
        
        public FileGalleryItemTemplate(string outputVariableName, VariableUsage source, bool autoShow, TemplateString groupFieldId, LocalizedTemplateString prompt,
            FileGalleryUploadMode uploadMode, IEnumerable<string> allowedFileSuffixes, ImageSizeMode selectedImageSizeMode,
            ReloadMergeStrategy reloadMergeStrategy)
            : base(outputVariableName, reloadMergeStrategy)
        {
            Source = source;
            AutoShow = autoShow;
            GroupFieldId = groupFieldId;
            UploadMode = uploadMode;
            Prompt = prompt ?? LocalizedTemplateString.Empty;
            FileReferences = new List<FileReference>();
            // Suffixes are normalised so that " .jpg" becomes "jpg", while blank entries and "*"
            // are dropped; a list of only "*" therefore ends up empty, which IsAnySuffixAllowed
            // reads as allowing any suffix.
            AllowedSuffixes = allowedFileSuffixes.Select(s => s.Trim().TrimStart('.')).Where(s => !string.IsNullOrWhiteSpace(s) && s != "*").ToArray();
            SelectedImageSizeMode = selectedImageSizeMode;
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            var fileReferences = new List<FileReference>();
            var fileReferenceRowGroup = new FileReferenceRowGroup(new List<FileReferenceRow>());
            // Without a source, the gallery gets an empty reference list and an empty row group
            // rather than null.
            if (Source != null)
            {
                var table = await Source.ResolveTrinket<TableTrinket>(trinkets);
                // Rows are grouped only when the group field template renders to non-empty text;
                // otherwise the empty group from above is kept.
                if (!string.IsNullOrEmpty(GroupFieldId.ToString()))
                {
                    fileReferenceRowGroup = await FileReferenceRowGroup.CreateGroups(table, GroupFieldId.ToString());
                }

                // The reader is disposed once every record has been turned into a FileReference,
                // and the references keep the reader's row order.
                using (var reader = await table.GetReader())
                {
                    fileReferences = await reader.ToRecordTrinkets(table.FieldNames).SelectAwait(async t => await FileReference.FromTrinket(t)).ToListAsync();
                }
            }

            // The prompt is resolved against the current trinkets for the requested language, so
            // the same template can yield different text per call.
            var prompt = await Prompt.ResolveToString(trinkets, languageCode);
            var autoShow = AutoShow;
            var rows = fileReferenceRowGroup;
            var fileReference = fileReferences;
            var interactionItemHabitat = habitat;
            var targetImageSize = SelectedImageSizeMode;
            var isReadOnlyItem = await ConditionToHideTemplate.IsTruthy(trinkets);
            return new FileGalleryItem(this, prompt, autoShow, rows, fileReference, interactionItemHabitat, targetImageSize, isReadOnlyItem);
        }

        public TemplateString GroupFieldId { get; }
        public bool AutoShow { get; }
        public LocalizedTemplateString Prompt { get; }
        public List<FileReference> FileReferences { get; set; }
        public VariableUsage Source { get; }
        public FileGalleryUploadMode UploadMode { get; }
        public ImageSizeMode SelectedImageSizeMode { get; }
        public IEnumerable<string> AllowedSuffixes { get; }
        /// <summary>
        /// An empty suffix list means no restriction, not that no file is allowed.
        /// </summary>
        public bool IsAnySuffixAllowed => !AllowedSuffixes.Any();
        public bool AskImageSize => true;

        /// <summary>
        /// The input collection is not consulted; the output is always a file record named after
        /// OutputVariableName.
        /// </summary>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return RecordVariable.FileRecord(OutputVariableName);
        }
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Names come from the hide condition, group field and prompt in turn, and duplicates
            // are not removed.
            foreach (var name in ConditionToHideTemplate.GetNamesOfUsedVariables()) yield return name;
            foreach (var name in GroupFieldId.GetNamesOfUsedVariables()) yield return name;
            foreach (var name in Prompt.GetNamesOfUsedVariables()) yield return name;
            // The source contributes only its root name, and only when it has one.
            if (!string.IsNullOrEmpty(Source?.RootName)) yield return Source.RootName;
        }


        public FileGalleryItemTemplate(FileGalleryItemTemplateContainer container, PackingContext context) 
            : base(container.Parent, context)
        {
            // A missing group or prompt in the container falls back to an empty template string;
            // the container's suffixes are taken as given, without the trimming done by the first
            // constructor.
            GroupFieldId = container.Group ?? TemplateString.Empty;
            AutoShow = container.AutoShow;
            Source = container.Source;
            UploadMode = container.UploadMode;
            Prompt = container.Prompt ?? LocalizedTemplateString.Empty;
            AllowedSuffixes = container.AllowedFileSuffixes;
            SelectedImageSizeMode = container.SelectedImageSizeMode;
        }
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Enums are stored by name so that Unpack can read them back with Enum.Parse, and a
            // missing source is written as "", which Unpack turns back into null.
            var packed = new PackedFileGalleryInputItemTemplate
            {
                Group = packingContext.Pack(GroupFieldId),
                AutoShow = AutoShow, Prompt = packingContext.Pack(Prompt), 
                Source = Source?.ToTypeAndPathString() ?? "",
                UploadMode = UploadMode.ToString(), AllowedSuffixes = AllowedSuffixes.ToList(),
                TargetImageSize = SelectedImageSizeMode.ToString()
            };
            // The base template's packed state is attached as the parent, matching the base
            // constructor call in the unpacking constructor.
            return packed.WithParent(base.Pack(packingContext));
        }

        private FileGalleryItemTemplate(PackedFileGalleryInputItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            GroupFieldId = packed.Group != null ? context.Unpack<TemplateString>(packed.Group) : TemplateString.Empty;
            AutoShow = packed.AutoShow;
            Source = (string.IsNullOrEmpty(packed.Source))?null:VariableUsage.ParseWithType(packed.Source);
            if (!string.IsNullOrEmpty(packed.UploadMode))
            {
                // Enum.Parse throws if the stored name matches no FileGalleryUploadMode member.
                UploadMode = (FileGalleryUploadMode)Enum.Parse(typeof(FileGalleryUploadMode), packed.UploadMode);
            }
            else
            {
                // Packed data without an upload mode unpacks as NoUpload, which makes the item
                // read-only.
                UploadMode = FileGalleryUploadMode.NoUpload;
            }
            
            Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
            // A missing suffix list becomes an empty array, which means any suffix is allowed.
            AllowedSuffixes = packed.AllowedSuffixes.With(x => x.Thing).Return(x => x.ToArray(), Array.Empty<string>());
            
            if (!string.IsNullOrEmpty(packed.TargetImageSize))
            {
                SelectedImageSizeMode = (ImageSizeMode)Enum.Parse(typeof(ImageSizeMode), packed.TargetImageSize);
            }
            else
            {
                // Packed data without a target size falls back to OriginalSize.
                SelectedImageSizeMode = ImageSizeMode.OriginalSize;
            }
        }

        /// <summary>
        /// Public entry point for unpacking, since the constructor that takes the packed form is
        /// private.
        /// </summary>
        public static FileGalleryItemTemplate Unpack(PackedFileGalleryInputItemTemplate packed, PackingContext context)
        {
            return new FileGalleryItemTemplate(packed, context);
        }
    }
}
