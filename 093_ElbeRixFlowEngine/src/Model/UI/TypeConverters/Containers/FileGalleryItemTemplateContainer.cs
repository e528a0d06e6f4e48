/*
 * Holds a file gallery item's settings after construction. The constructor assigns its eight
 * arguments to properties with private setters and does no checks. Parent links to the
 * input-interaction settings, which in turn link to the shared interaction settings.
 */
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class FileGalleryItemTemplateContainer
	{
		public FileGalleryItemTemplateContainer(TemplateString group, bool autoShow, VariableUsage source, LocalizedTemplateString prompt, FileGalleryUploadMode uploadMode, string[] allowedSuffixes, ImageSizeMode selectedImageSizeMode, InputInteractionItemTemplateContainer parent)
		{
			Group = group;
			AutoShow = autoShow;
			Source = source;
			Prompt = prompt;
			UploadMode = uploadMode;
			AllowedFileSuffixes = allowedSuffixes;
			SelectedImageSizeMode = selectedImageSizeMode;
			Parent = parent;
		}

		public InputInteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}

		public VariableUsage Source
		{
			get;
			private set;
		}

		
		public FileGalleryUploadMode UploadMode
		{
			get;
			private set;
		}

		public LocalizedTemplateString Prompt
		{
			get;
			private set;
		}

		/// <summary>
		/// The caller's array is kept by reference, so changes made to its elements after
		/// construction show through here.
		/// </summary>
		public string[] AllowedFileSuffixes
		{
			get;
			private set;
		}

		
		public ImageSizeMode SelectedImageSizeMode
		{
			get;
			private set;
		}

		public bool AutoShow
		{
			get;
			private set;
		}

		public TemplateString Group
		{
			get;
			private set;
		}
	}
}
