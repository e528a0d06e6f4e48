using System.IO;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class FileReference : ICanBePacked
	{
		/// <summary>
		/// The sanitized name of the file, without any path information.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the treasure for the bucket contents.
		/// (Internal so <see cref="FileGalleryItem" /> can see it.)
		/// </summary>
		internal Treasure Treasure { get; private set; }

		internal ITreasurer Treasurer { get; private set; }

		internal FileReference(string name, Treasure treasure, ITreasurer treasurer)
		{
			// Names are sanitized on every construction path except unpacking, which takes the
			// packed name as stored.
			Name = SanitizeFileName(name);
			Treasure = treasure;
			Treasurer = treasurer;
		}

		private FileReference(string name)
		{
			Name = SanitizeFileName(name);
		}

		/// <summary>
		/// Removes any illegal file path characters.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		private static string SanitizeFileName(string filename)
		{
			// Characters illegal in a file name are replaced, path separators among them, so no
			// directory part stays; an input of "a|b" gives "a_b".
			char[] invalid = Path.GetInvalidFileNameChars();
			foreach (char c in invalid)
			{
				filename = filename.Replace(c, '_');
			}
			return filename;
		}

		public static FileReference FromTrinket(Trinket trinket)
		{
			var fileRecord = TrinketConvert.Convert<RecordTrinket>(trinket);
			// A record without the file record shape is rejected here rather than treated as an
			// empty file.
			if (!fileRecord.QuacksLike(RecordVariable.FileRecord()))
			{
				throw new ProgrammerSanityException("The trinket is not a file record. This should have been caught at design time.");
			}

			string filename = TrinketConvert.Convert<StringTrinket>(fileRecord[RecordVariable.FileRecordFilenameMember]).Value;
			if (TrinketConvert.CanConvert<BinaryStreamTrinket>(fileRecord[RecordVariable.FileRecordDataMember]))
			{
				var file = TrinketConvert.Convert<BinaryStreamTrinket>(fileRecord[RecordVariable.FileRecordDataMember]);
				return new FileReference(filename, file.Treasure, file.Treasurer);	
			}

			// Data that is not a binary stream leaves the reference without a treasure; Read then
			// returns an empty stream.
			return new FileReference(filename);

		}

        public Stream Read()
		{
			if (Treasure != null)
                return Treasurer.OpenTreasure(Treasure);
		    return new MemoryStream();
		}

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
					With(RecordVariable.FileRecordDataMember, new StringTrinket("")).
					ToTrinket();
			}
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedFileReference
			{
				Name = Name,
				Treasure = Treasure != null ? packingContext.Pack(Treasure) : null
			};

		}

		public FileReference(PackedFileReference packed, PackingContext packingContext)
		{
		    Name = packed.Name;
		    if (packed.Treasure != null)
		        Treasure = packingContext.Unpack<Treasure>(packed.Treasure);
		    // The treasurer is not packed; it is taken from the packing context, so one must be
		    // available there when unpacking.
		    Treasurer = packingContext.Peek<ITreasurer>();
		}
	}
}
