/*
 * Renders an icon from two resource managers that hand out SVG bytes, then checks the size and
 * colours of the saved PNG.
 */
using System.Drawing;
using System.Resources;
using System.Text;
using ElbeRix.Framework.Svg;

namespace Net48.Tests;

public class SvgTests
{
    /// <summary>
    /// Icon resources by name, as the icon folders' resource managers hand them out.
    /// </summary>
    private sealed class Icons : ResourceManager
    {
        /// <summary>
        /// Every name yields a 10 by 10 square filled with the colour the name gives, so "red" and
        /// "blue" produce solid squares the pixel checks can tell apart.
        /// </summary>
        public override object GetObject(string name) => Encoding.UTF8.GetBytes(
            $"<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 10 10'><rect width='10' height='10' fill='{name}'/></svg>");
    }

    [Fact]
    public void BuildsPngIconOfTheAskedSizeWithItsAccessory()
    {
        var icon = new Svg2IconBuilder(new Icons(), new Icons()).BuildIcon("red", null, "blue", null, true, 40);
        var png = new MemoryStream();
        icon.Save(png, System.Drawing.Imaging.ImageFormat.Png);

        using var read = new Bitmap(new MemoryStream(png.ToArray()));
        Assert.Equal(new Size(40, 40), read.Size);
        // At 40 pixels, the assertions expect the image named by the first argument at (5,5) near
        // the top left, and the one named by the third argument at (35,35) near the bottom right.
        Assert.Equal(Color.Red.ToArgb(), read.GetPixel(5, 5).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), read.GetPixel(35, 35).ToArgb());
    }
}
