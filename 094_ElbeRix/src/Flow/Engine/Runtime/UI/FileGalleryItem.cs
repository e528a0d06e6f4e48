/*
 * Holds a running file gallery interaction: the file references being shown, plus a snapshot of
 * the treasure identities the list started with. Files whose treasure identity is not in that
 * snapshot count as added, and only those become output: one record for single-upload templates, a
 * table of file records otherwise. Packing stores the snapshot beside the files, so the split
 * between added and initial files outlives an unpack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class FileGalleryItem : InputInteractionItem, ICanBePacked
	{
		private readonly Guid[] initialFileTreasureIdentities;

		public FileGalleryItem(FileGalleryItemTemplate template, string prompt,
			List<FileReference> fileReferences,
			IInteractionItemHabitat habitat, ImageSizeMode uploadImageSize)
			: base(template,  habitat)
		{
			Prompt = prompt;
			Value = fileReferences;
			UploadImageSize = uploadImageSize;
			// Files without a treasure are left out of the snapshot, and IsAdded and AddedFiles
			// skip them too, so they never count as added.
			initialFileTreasureIdentities = fileReferences.Where(r => r.Treasure != null).Select(f =>
				f.Treasure.Identity).ToArray();
		}

		public FileGalleryItemTemplate Template => (FileGalleryItemTemplate) base.Template;

		public IEnumerable<string> AllowedSuffixes => Template.AllowedSuffixes;

		public string Prompt { get;  internal set; }
		public ImageSizeMode UploadImageSize { get;  internal set; }

		public bool AllowAdd => (Template.UploadMode != FileGalleryUploadMode.NoUpload);

		public bool AllowAddMany => (Template.UploadMode == FileGalleryUploadMode.MultipleUploads);

	    public List<FileReference> Value { get; set; }

		/// <summary>
		/// Only single-upload mode limits output, to exactly one added file: a gallery that began
		/// with two files and gained one passes; one that gained none or two fails.
		/// </summary>
		public override bool IsOutputAcceptable => (Template.UploadMode != FileGalleryUploadMode.SingleUpload ||
													AddedFiles.Count() == 1);

		protected override Trinket ToTrinket(ITrinketSpace trinket, IExecutionContext context)
		{
			IEnumerable<RecordTrinket> trinkets = this.AddedRecords;

			if (Template.UploadMode == FileGalleryUploadMode.SingleUpload)
			{
				// First throws when no file was added; in this mode IsOutputAcceptable is true
				// only with exactly one added file.
				return trinkets.First();
			}
			else
			{
				var reader = new RecordTrinketEnumerableReader(trinkets,
					Model.Variables.RecordVariable.FileRecordFields);
				return
					context.TableFactory.CreateTableTrinket(reader,
						Model.Variables.RecordVariable.FileRecordFields);
			}
		}

		public bool IsAdded(FileReference fr)
		{
			if (fr.Treasure == null) return false;
			return !initialFileTreasureIdentities.Contains(fr.Treasure.Identity);
		}

		private IEnumerable<FileReference> AddedFiles
		{
			get
			{
			    // The filter is lazy and rereads Value on each enumeration, so a replaced or
			    // edited list shows on the next read.
			    return Value.Where(f => f.Treasure != null && !initialFileTreasureIdentities.Contains(f.Treasure.Identity));
			}
		}

		private IEnumerable<RecordTrinket> AddedRecords => AddedFiles.Select(f => f.ToTrinket() as RecordTrinket);

	    public void ResizeFiles()
		{
	    }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			var container = new PackedFileGalleryItem
			{
				Prompt = this.Prompt,
                Value = Packer.PackMany(Value.Cast<ICanBePacked>(), packingContext),
				InitialFiles = initialFileTreasureIdentities.ToList(),
				UploadImageSize = UploadImageSize.ToString()
			}.WithParent(base.Pack(packingContext));

			return container;
		}

		public FileGalleryItem(PackedFileGalleryItem packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Prompt = packed.Prompt;
            Value = Unpacker.UnpackMany<FileReference>(packed.Value, packingContext).ToList();
			// The snapshot is restored as packed rather than rebuilt from the unpacked files, so
			// files added before packing still count as added.
			initialFileTreasureIdentities = packed.InitialFiles.Thing.ToArray();
			// The packed size string is read back; if it cannot be read, the item uses the original
			// size.
			ImageSizeMode packedSize;
			UploadImageSize = Enum.TryParse(packed.UploadImageSize, out packedSize)
				? packedSize
				: ImageSizeMode.OriginalSize;
		}
	}
}
