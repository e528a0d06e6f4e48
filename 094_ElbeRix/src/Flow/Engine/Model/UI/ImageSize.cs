/*
 * Holds fixed pixel dimensions for each image size mode; ImageSizesForModes lists the three
 * defined width-height pairs.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class ImageSize
	{
		public ImageSize(int width, int height, ImageSizeMode mode)
		{
			Width = width;
			Height = height;
			Mode = mode;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public ImageSizeMode Mode { get; private set; }
	}

	public static class ImageSizesForModes
	{
		public static List<ImageSize> ImageSizes
		{
			get
			{
				// Builds a new list on every read, so a caller may change the returned list
				// without affecting later reads.
				return GetImageSizes();
			}
		}

		private static List<ImageSize> GetImageSizes()
		{
			// Small is 854x480, Medium is 1366x768 and Large is 1920x1080.
			var imageSizes = new List<ImageSize>()
				{
					new ImageSize(854,480,ImageSizeMode.Small),
					new ImageSize(1366,768,ImageSizeMode.Medium),
					new ImageSize(1920,1080,ImageSizeMode.Large)
				};
			return imageSizes;
		}
	}

}
