using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.UI
{
	/// <summary>Defines the different image size modes and maps them to default values.</summary>
	public static class ImageSizesForModes
	{
		///<summary>image sizes by ImageSizeMode</summary>
		public static List<ImageSize> ImageSizes { get { return GetImageSizes(); } }

		private static List<ImageSize> GetImageSizes()
		{
			// Builds a new list on every property read, so a caller changing it does not affect
			// other callers. Sizes are width by height, smallest first.
			return new List<ImageSize>() {
				new ImageSize(854,480,ImageSizeMode.Small),
				new ImageSize(1366,768,ImageSizeMode.Medium),
				new ImageSize(1920,1080,ImageSizeMode.Large)
			};
		}
	}
}
