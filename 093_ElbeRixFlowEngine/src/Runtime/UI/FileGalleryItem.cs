using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// An interaction item which lets the user pick
    /// one or more images/videos etc from his device, or
    /// take them with the camera
    /// </summary>
    public class FileGalleryItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        private readonly Guid[] initialFileTreasureIdentities;

        /// <summary>
        /// Constructs the FileGalleryItem
        /// </summary>
        /// <param name="template"></param>
        /// <param name="prompt">The text above the button to add a file</param>
        /// <param name="autoShow">Wheter the upload dialog should automatically be show when displaying the form</param>
        /// <param name="fileReferenceRowGroup">The filerowreferencegroup, which represents the filereferences in the UI </param>
        /// <param name="fileReferences">The initial file references</param>
        /// <param name="habitat">the input item habitat</param>
        /// <param name="uploadImageSize">How to handle large images when uploading</param>
        /// <param name="hidden">Wheter the item is hidden</param>
        public FileGalleryItem(FileGalleryItemTemplate template, string prompt, bool autoShow,
            FileReferenceRowGroup fileReferenceRowGroup, List<FileReference> fileReferences, IInteractionItemHabitat habitat, ImageSizeMode uploadImageSize, bool hidden)
            : base(template, hidden, habitat)
        {
            Prompt = prompt;
            AutoShow = autoShow;
            FileReferenceRowGroup = fileReferenceRowGroup;
            Value = fileReferences;
            UploadImageSize = uploadImageSize;
            // Only references that carry a treasure are recorded. Files present at creation are
            // thereby told apart from files the user adds later, which are the only ones that
            // count as output.
            initialFileTreasureIdentities = fileReferences.Where(r => r.Treasure != null)
                .Select(f => f.Treasure.Identity.Value).ToArray();
        }

        /// <summary>
        /// The group containing the references to the files
        /// </summary>
        public FileReferenceRowGroup FileReferenceRowGroup { get; private set; }

        /// <summary>
        /// Wheter the file picker should automatically be shown when the form is fetched
        /// </summary>
        public bool AutoShow { get; private set; }

        /// <summary>
        /// the item template
        /// </summary>
        public FileGalleryItemTemplate Template => (FileGalleryItemTemplate)base.Template;
        /// <summary>
        /// Allowed file suffixes
        /// </summary>
        public IEnumerable<string> AllowedSuffixes => Template.AllowedSuffixes;
        /// <summary>
        /// The prompt shown in the UI above the button for adding files
        /// </summary>
        public string Prompt { get; internal set; }
        internal IEnumerable<Guid> InitialFileTrasureIdentites => initialFileTreasureIdentities;
        /// <summary>
        /// How large uploaded/attached images may be without being resized
        /// </summary>
        public ImageSizeMode UploadImageSize { get; internal set; }
        /// <summary>
        /// wether the add button is visible
        /// </summary>
        public bool AllowAdd => Template.UploadMode != FileGalleryUploadMode.NoUpload;
        /// <summary>
        /// whether users can select multiple images at once
        /// </summary>
        public bool AllowAddMany => Template.UploadMode == FileGalleryUploadMode.MultipleUploads;
        /// <summary>
        /// Implementation of predecessor behavior, used internally
        /// to mimic user entered data after a form reload
        /// </summary>
        /// <param name="predecessor"></param>
        /// <returns></returns>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            if (predecessor is FileGalleryItem fgi && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                // Only the files the user added on the old item are appended; its initial files
                // are expected to be rebuilt from the template, which avoids listing them twice.
                Value.AddRange(fgi.Value.Where(fr => fgi.IsAdded(fr)));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The Current value, which will be displayed in the UI
        /// </summary>
        public List<FileReference> Value { get; set; }
        /// <summary>
        /// Whether the output is valid given template restrictions
        /// </summary>
        public override bool IsOutputAcceptable
        {
            get
            {
                if (Hidden)
                {
                    return true;
                }
                else if (Template.UploadMode == FileGalleryUploadMode.SingleUpload)
                {
                    // A single-upload gallery is valid only with exactly one user-added file;
                    // initial files and name-only references do not count.
                    return AddedFiles.Count() == 1;
                }
                return true;
            }
        }
        /// <summary>
        /// Builds an array/record trinket from the added images
        /// </summary>
        /// <returns></returns>
        protected override async Task<Trinket> ToTrinket(ITrinketSpace trinket, IExecutionContext context)
        {
            var records = AddedRecords;
            // IsOutputAcceptable is also true when the item is hidden, so a hidden single-upload
            // gallery with no added file falls through to the empty table below.
            if (Template.UploadMode == FileGalleryUploadMode.SingleUpload && IsOutputAcceptable && records.Any())
            {
                return records.First();
            }

            // Any mode other than valid single upload gives a table of file records, with the same
            // field layout for each record even when the table is empty.
            RecordTrinketEnumerableReader reader = new RecordTrinketEnumerableReader(records, RecordVariable.FileRecordFields);
            return await context.TableFactory.CreateTableTrinket(reader, RecordVariable.FileRecordFields);
        }
        /// <summary>
        /// If the the filereference (from the current value) was added by the user
        /// </summary>
        /// <param name="fr">the reference</param>
        /// <returns>bool</returns>
        public bool IsAdded(FileReference fr)
        {
            if (fr.Treasure == null)
                return false;
            // A reference without a treasure never counts as added, even though it appears in
            // Value.
            return !initialFileTreasureIdentities.Contains(fr.Treasure.Identity.Value);
        }

        /// <summary>
        /// This must keep the same rule as IsAdded; the two are written separately.
        /// </summary>
        private IEnumerable<FileReference> AddedFiles => Value.Where(f => f.Treasure != null && !initialFileTreasureIdentities.Contains(f.Treasure.Identity.Value));

        private IEnumerable<RecordTrinket> AddedRecords => AddedFiles.Select(f => f.ToTrinket() as RecordTrinket);

        /// <summary>
        /// standard visitor boilerplate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="visitor"></param>
        /// <returns></returns>
        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Finds all the treasures (files) in the item
        /// </summary>
        /// <returns></returns>
        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            // Name-only references produce null entries here, since their Treasure is null.
            return Value.ToAsyncEnumerable().Select(v => v.Treasure);
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            // Pack(packingContext) here resolves to the base class's pack for the parent part, not
            // to this explicit interface method, so there is no recursion.
            return 
                new PackedFileGalleryItem()
                {
                    FileReferenceRowGroup = Packer.Pack(FileReferenceRowGroup, packingContext),
                    Prompt = Prompt,
                    Value = Packer.PackMany(Value.Cast<ICanBePacked>(), packingContext),
                    InitialFiles = initialFileTreasureIdentities.ToList(),
                    UploadImageSize = UploadImageSize.ToString()
                }.WithParent(Pack(packingContext));
        }

        /// <summary>
        /// Deserialization constructor, which is necessary to do the polymorphiic deserialization thing
        /// </summary>
        /// <param name="packed"></param>
        /// <param name="packingContext"></param>
        public FileGalleryItem(PackedFileGalleryItem packed, PackingContext packingContext) : base(packed.Parent,
            packingContext)
        {
            Prompt = packed.Prompt;
            Value = packed.Value.UnpackMany<FileReference>(packingContext).ToList();
            FileReferenceRowGroup = packed.FileReferenceRowGroup.Unpack<FileReferenceRowGroup>(packingContext);
            // InitialFiles is packed as a list and read back through Thing, so the added-file
            // detection stays the same after a round trip.
            initialFileTreasureIdentities = packed.InitialFiles.Thing.ToArray();
            // The enum is stored by name, so renaming an ImageSizeMode member breaks unpacking of
            // saved items.
            UploadImageSize = (ImageSizeMode)Enum.Parse(typeof(ImageSizeMode), packed.UploadImageSize);
        }

        /// <summary>
        /// Serializer boilerplate constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="context"></param>
        public FileGalleryItem(UI.TypeConverters.Containers.FileGalleryItemContainer container,PackingContext context)
            : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            AutoShow = container.AutoShow;
            FileReferenceRowGroup = container.FileReferenceRowGroup;
            Value = container.Value.ToList();
            initialFileTreasureIdentities = container.InitialFileIdentifiers;
            UploadImageSize = container.UploadImageSize;
        }
    }

    /// <summary>
    /// Describes a file
    /// </summary>
    public class FileReference : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Constructs a FileReference
        /// </summary>
        /// <param name="name">Name of the file (shown in the UI)</param>
        /// <param name="treasure">reference to the treasure which is a blob-storage reference to the file</param>
        /// <param name="treasurer">Service to retrieve the file (aka the blob-storage reference)</param>
        public FileReference(string name, Treasure treasure, ITreasurer treasurer)
        {
            // Every character that is invalid in a file name on the current platform is replaced
            // with an underscore. For example, "a/b.txt" becomes "a_b.txt" where '/' is invalid.
            Name = SanitizeFileName(name);
            Treasure = treasure;
            Treasurer = treasurer;
        }
        private FileReference(string name)
        {
            Name = SanitizeFileName(name);
        }

        private static string SanitizeFileName(string filename)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars()) {
                filename = filename.Replace(c, '_');
            }
            return filename;
        }

        /// <summary>
        /// name of the file
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// A unique indentifier for the file
        /// </summary>
        /// <returns></returns>
        public Guid Identifier()
        {
            // Name-only references all share Guid.Empty, so this value does not separate them from
            // one another.
            return Treasure?.Identity.Value ?? Guid.Empty;
        }
        internal Treasure Treasure { get; private set; }
        internal ITreasurer Treasurer { get; private set; }
        /// <summary>
        /// Creates a fileReference from a trinket snapshot
        /// </summary>
        /// <param name="trinket">the device-provided file</param>
        /// <returns></returns>
        public static async Task<FileReference> FromTrinket(Trinket trinket)
        {
            var trinketAsRecord = await trinket.ConvertToRecordTrinketAsync();
            if (!trinketAsRecord.QuacksLike(RecordVariable.FileRecord()))
            {
                throw new ProgrammerSanityException("The trinket is not a file record. This should have been " +
                                                    "caught at design time.");
            }

            string name = trinketAsRecord[RecordVariable.FileRecordFilenameMember].ConvertToStringTrinket().Value;
            // Data that cannot be converted to a binary stream is dropped, and only the file name
            // is kept.
            if (trinketAsRecord[RecordVariable.FileRecordDataMember].CanConvert<BinaryStreamTrinket>())
            {
                BinaryStreamTrinket stream = trinketAsRecord[RecordVariable.FileRecordDataMember].ConvertToBinaryStreamTrinket();
                return new FileReference(name, stream.Treasure, stream.Treasurer);
            }

            // In this case, createing name-only bare fileReference
            return new FileReference(name);
        }

        /// <summary>
        /// Opens a stream to read the file
        /// </summary>
        /// <returns></returns>
        public async Task<Stream> Read()
        {
            if (Treasure != null)
            {
                // Treasurer is used unchecked here; it comes from the constructor or from the
                // packing context.
                return await Treasurer.OpenTreasure(Treasure);
            }
            else
            {
                return new MemoryStream();
            }
        }

        /// <summary>
        /// Trinket representation of a file, which can be processed
        /// by the dynamoflow
        /// </summary>
        /// <returns></returns>
        public Trinket ToTrinket()
        {
            if (Treasure != null)
            {
                return new RecordTrinketBuilder().
                    With(RecordVariable.FileRecordFilenameMember, Name).
                    With(RecordVariable.FileRecordDataMember, BinaryStreamTrinket.FromTreasure(Treasure, Treasurer)).
                    ToTrinket();
            }
            else
            {
                return new RecordTrinketBuilder().
                    With(RecordVariable.FileRecordFilenameMember, Name).
                    With(RecordVariable.FileRecordDataMember, StringTrinket.Create("")).
                    ToTrinket();
            }
        }

        /// <summary>
        /// Packs the file reference
        /// </summary>
        /// <param name="packingContext"></param>
        /// <returns></returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedFileReference()
            {
                Name = Name,
                Treasure = Treasure != null ? packingContext.Pack(Treasure) : null
            };
        }
        /// <summary>
        /// Deserialization constructor, necessary to do the polymorphic deserialization thing
        /// </summary>
        /// <param name="packed"></param>
        /// <param name="packingContext"></param>
        public FileReference(PackedFileReference packed,PackingContext packingContext)
        {
            // Names taken from the packed form are not sanitized again; they were sanitized when
            // first constructed.
            Name = packed.Name;
            if (packed.Treasure != null)
            {
                Treasure = packingContext.Unpack<Treasure>(packed.Treasure);
            }
            // The treasurer is not packed; it comes from the packing context, so an ITreasurer
            // must be pushed before file references are unpacked.
            Treasurer = packingContext.Peek<ITreasurer>();
        }
    }

    /// <summary>
    /// A "row" for "FileReference"s
    /// </summary>
    public class FileReferenceRow : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Name for the row
        /// </summary>
        public string GroupText { get; private set; }

        /// <summary>
        /// the FileReferences 
        /// </summary>
        public IReadOnlyList<FileReference> FileReferences { get; private set; }

        /// <summary>
        /// constructs teh FileReferenceRow
        /// </summary>
        /// <param name="groupText">the groups name ("file_uploader" will be displayed as "file_uploader")</param>
        /// <param name="fileReferences">the filereferences in the group</param>
        public FileReferenceRow(string groupText, List<FileReference> fileReferences)
        {
            GroupText = groupText;
            FileReferences = fileReferences;
        }

        /// <summary>
        /// Packs the row
        /// </summary>
        /// <param name="packingContext"></param>
        /// <returns></returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedFileReferenceRow()
            {
                GroupText = GroupText,
                FileReferences = Packer.PackMany(FileReferences, packingContext)
            };
        }

        /// <summary>
        /// Serializer boilerplate constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="context"></param>
        public FileReferenceRow(UI.TypeConverters.Containers.FileReferenceRowContainer container,PackingContext context)
        {
            GroupText = container.GroupText;
            FileReferences = container.FileReferences.ToList();
        }
    }
}
