/*
 * Base for icon services. Subclasses supply GetIcon, and LoadImageFromSVG renders an SVG stream as
 * a square bitmap of the given width.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Svg;
using Svg.Transforms;

namespace ElbeRix.Flow.Connector
{
    public abstract class IconServiceBase : IIconService
    {
        public abstract Image GetIcon(string imageName, int width);

        protected Image LoadImageFromSVG(Stream resoureStream, int width)
        {
            var svgIcon = SvgDocument.Open<SvgDocument>(resoureStream);
            var orgDoc = (float) Math.Max(svgIcon.Width, svgIcon.Height);
            var offset = svgIcon.Height - svgIcon.Width;
            svgIcon.ViewBox = new SvgViewBox(0,0,orgDoc,orgDoc);
            svgIcon.Height = new SvgUnit(SvgUnitType.Pixel,width);
            svgIcon.Width = new SvgUnit(SvgUnitType.Pixel,width);
            foreach (var child in svgIcon.Children)
            {
                if (child.Transforms == null)
                {
                    child.Transforms = new SvgTransformCollection();
                }
                // The viewbox is a square whose side is the larger dimension, and each child is
                // shifted by half the difference. For example, 20 wide by 30 high gives a 30 by 30
                // viewbox and an x shift of 5.
                child.Transforms.Add(offset>0? new SvgTranslate(offset/2,0):new SvgTranslate(0,-offset/2));
            }

            return svgIcon.Draw();
        }
    }
}
