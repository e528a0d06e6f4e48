/*
 * Converts a file gallery item template to and from JSON and can read two stored layouts. ToJson
 * writes version tag 2, then the input-interaction parent block, the prompt, the source path, the
 * upload mode, the allowed suffixes, the target image size, the auto-show flag and the group
 * template. FromJson reads the tag and lets a version helper build a
 * FileGalleryItemTemplateContainer, then wraps it in a FileGalleryItemTemplate with the context.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class FileGalleryItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 2;
		private const string PROMPT = "p";
		private const string SOURCE = "s";
		private const string UPLOAD_MODE = "um";
		private const string ALLOWED_SUFFIXES = "as";
		private const string TARGET_IMAGE_SIZE = "tis";
		private const string AUTO_SHOW_NAME = "a";
		private const string GROUP = "g";

		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			int version = reader.ReadVersionTag();
			// Each helper returns only the container, so the wrap into FileGalleryItemTemplate
			// happens once below. A tag other than 1 or 2 throws ProgrammerSanityException inside
			// this async method, which faults the returned task.
			FileGalleryItemTemplateContainer container = version switch
			{
				1 => await FromJsonV1(reader, context),
				VERSION => await FromJsonV2(reader, context),
				_ => throw new ProgrammerSanityException("Version is not implemented.")
			};
			return new FileGalleryItemTemplate(container, context);
		}

		/// <summary>
		/// Reads the version 1 layout, which ends after the target image size.
		/// </summary>
		private async ValueTask<FileGalleryItemTemplateContainer> FromJsonV1(IJsonReader reader, PackingContext context)
		{
			var parent = await reader.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
			var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT, context);
			string variableString = reader.ReadStringProperty(SOURCE);
			// An empty source string means there is no source. ToJson writes string.Empty for a
			// null Source, so null is stored as "" and read back as null.
			VariableUsage varUsage = string.IsNullOrEmpty(variableString) ? null : VariableUsage.ParseWithType(variableString);
			FileGalleryUploadMode uploadMode = reader.ReadStringProperty(UPLOAD_MODE).ToEnum<FileGalleryUploadMode>();
			string[] allowedSuffixes = reader.ReadStringArrayProperty(ALLOWED_SUFFIXES);
			ImageSizeMode selectedImageSizeMode = reader.ReadStringProperty(TARGET_IMAGE_SIZE).ToEnum<ImageSizeMode>();

			// Version 1 stores no group or auto-show entry, so TemplateString.Empty and false are
			// passed for those arguments.
			return new FileGalleryItemTemplateContainer(TemplateString.Empty, false, varUsage, prompt, uploadMode, allowedSuffixes, selectedImageSizeMode, parent);
		}

		private async ValueTask<FileGalleryItemTemplateContainer> FromJsonV2(IJsonReader reader, PackingContext context)
		{
			var parent = await reader.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
			var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT, context);
			string variableString = reader.ReadStringProperty(SOURCE);
			VariableUsage source = string.IsNullOrEmpty(variableString) ? null : VariableUsage.ParseWithType(variableString);
			FileGalleryUploadMode uploadMode = reader.ReadStringProperty(UPLOAD_MODE).ToEnum<FileGalleryUploadMode>();
			string[] allowedSuffixes = reader.ReadStringArrayProperty(ALLOWED_SUFFIXES);
			ImageSizeMode selectedImageSizeMode = reader.ReadStringProperty(TARGET_IMAGE_SIZE).ToEnum<ImageSizeMode>();
			// The auto-show flag and the group template are the two entries only version 2 has,
			// and they are read after the image size.
			bool autoShow = reader.ReadBoolProperty(AUTO_SHOW_NAME);
			var groupFieldId = await reader.ReadKnownObject<TemplateString>(GROUP, context);

			return new FileGalleryItemTemplateContainer(groupFieldId, autoShow, source, prompt, uploadMode, allowedSuffixes, selectedImageSizeMode, parent);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			FileGalleryItemTemplate fileGalleryItemTemplate = (FileGalleryItemTemplate)canBeParsed;
			writer.WriteVersionTag(VERSION);
			await writer.WriteParentAsync(() => new InputInteractionItemTemplateAbstractConverter().ToJson(fileGalleryItemTemplate, writer, context));
			await writer.WriteKnownObjectAsync(PROMPT, fileGalleryItemTemplate.Prompt, context);
			// Coalescing to string.Empty keeps this entry a non-null string, which both readers
			// then map back to null through IsNullOrEmpty.
			writer.WriteStringProperty(SOURCE, fileGalleryItemTemplate.Source?.ToTypeAndPathString() ?? string.Empty);
			writer.WriteStringProperty(UPLOAD_MODE, fileGalleryItemTemplate.UploadMode.ToString());
			writer.WriteStringArrayProperty(ALLOWED_SUFFIXES, fileGalleryItemTemplate.AllowedSuffixes.ToArray());
			writer.WriteStringProperty(TARGET_IMAGE_SIZE, fileGalleryItemTemplate.SelectedImageSizeMode.ToString());
			writer.WriteBoolProperty(AUTO_SHOW_NAME, fileGalleryItemTemplate.AutoShow);
			await writer.WriteKnownObjectAsync(GROUP, fileGalleryItemTemplate.GroupFieldId, context);
		}
	}
}
