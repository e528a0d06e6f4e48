/*
 * Renders SVG icons embedded as assembly resources into square bitmaps of a requested width and
 * caches each result by name and width. OPCUAIconService.GetIcon builds the resource name, checks
 * the cache and otherwise hands the stream to the base class's LoadImageFromSVG. That method
 * squares the viewbox and shifts the drawing so the shorter side is centered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Svg;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// Class to return dynamically sized icons for OPCUA
    /// </summary>
    public class OPCUAIconService : IconServiceBase
    {
        #region Private Fields

        /// <summary>
        /// Static, so every instance shares the entries; the lock below is an interned string
        /// literal, so all instances also lock the same object.
        /// </summary>
        private static readonly Dictionary<string, Image> ImageCache = new Dictionary<string, Image>();

        private readonly object imageCacheLock = "imageCacheLock";

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Creates a new icon service
        /// </summary>
        public OPCUAIconService()
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Gets the requested icon
        /// </summary>
        /// <param name="imageName"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public override Image GetIcon(string imageName, int width)
        {
            try
            {
                lock (this.imageCacheLock)
                {
                    // Null or blank names return null before the cache is touched.
                    if (string.IsNullOrWhiteSpace(imageName))
                    {
                        return null;
                    }

                    // For example "folder" at 16 gives "folder_16", so each width is rendered and
                    // stored separately.
                    var key = $"{imageName}_{width}";

                    if (ImageCache.ContainsKey(key))
                    {
                        return ImageCache[key];
                    }

                    var resourceName = $"ElbeRix.Flow.Connector.OPCUA.Icons.{imageName}.svg";

                    // Any exception while loading or rendering reaches the catch below, so a
                    // failure returns null and nothing is cached for that key.
                    using (Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        var result = this.LoadImageFromSVG(imageStream, width);
                        ImageCache[key] = result;
                        return result;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Base implementation of the iconservice interface
    /// </summary>
    public abstract class IconServiceBase : IIconService
    {
        #region Protected Constructors

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected IconServiceBase()
        {
        }

        #endregion Protected Constructors

        #region Public Methods

        /// <summary>
        /// Gets the requested icon
        /// </summary>
        /// <param name="imageName"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public abstract Image GetIcon(string imageName, int width);

        #endregion Public Methods

        #region Protected Methods

		/// <summary>
		/// Centers and resizes the passed image
		/// </summary>
		/// <param name="resoureStream"></param>
		/// <param name="width"></param>
		/// <returns></returns>
		protected Image LoadImageFromSVG(Stream resoureStream, int width)
		{
			var doc = SvgDocument.Open<SvgDocument>(resoureStream);

			// Example: a 20 wide, 30 high drawing gives stdSize 30 and offset 10, so each child
			// moves 5 right; at 30 wide, 20 high the offset is -10 and children move 5 down.
			var stdSize = Math.Max((float)doc.Width, (float)doc.Height);
			var offset = (float)doc.Height - (float)doc.Width;

			// A square viewbox keeps the aspect ratio when the output is width by width pixels.
			doc.ViewBox = new SvgViewBox(0, 0, stdSize, stdSize);
			doc.Height = new SvgUnit(SvgUnitType.Pixel, width);
			doc.Width = new SvgUnit(SvgUnitType.Pixel, width);

			foreach (var child in doc.Children)
			{
				// Children without a transform collection get one so the translation can be added.
				if (child.Transforms == null)
				{
					child.Transforms = new Svg.Transforms.SvgTransformCollection();
				}
				child.Transforms.Add(offset > 0 ? new Svg.Transforms.SvgTranslate(offset / 2, 0) : new Svg.Transforms.SvgTranslate(0, -offset / 2));
			}

			// Rasterizes at the pixel size set above.
			return doc.Draw();
		}
		#endregion Protected Methods
	}
}
