/*
 * Serves PNG icons named by strings such as "truck-box-200" and caches each rendered image as a
 * file in the web application's FlowIcons folder. A request first looks for the cached file.
 * Otherwise GenerateIcon splits the name, matches its parts against the main and streamline
 * resource keys, has IconBuilderFactory compose the bitmap and saves it to disk. ServerGetIcon
 * runs the lookup and generation under one lock, and a generation failure yields an embedded or
 * drawn fallback image. The static constructor creates the folder and loads the key lists that
 * generation and random picks rely on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Web.Hosting;

namespace ElbeRix.Flow.Icons
{
    public static class IconHelper
    {
        public static List<string> MainIconsResources { get; set; }
        public static List<string> AccessoryIconsResources { get; set; }
        public static List<string> StreamlineIconsResources { get; set; }
        
        public static ResourceSet mainIconsResourceSet { get; set; }
        public static ResourceSet streamlineIconsResourceSet { get; set; }
        public static ResourceSet accessoryIconsResourceSet { get; set; }

        public static ResourcesHelper resHelper { get; set; }

        private static readonly DirectoryInfo _iconsFolder;

        static IconHelper()
        {
            // MapPath resolves the path under the hosted application; the folder is created if
            // missing so SaveIcon can write into it.
            _iconsFolder = new DirectoryInfo(HostingEnvironment.MapPath("~/FlowIcons//"));
            if (!_iconsFolder.Exists)
                _iconsFolder.Create();

            resHelper = new ResourcesHelper();
            MainIconsResources = resHelper.MainIconsResources();
            StreamlineIconsResources = resHelper.StreamlineIconsResources();
        }

        /// <summary>
        /// Falls back to a 32 by 32 bitmap with a black "X" when the embedded workflow.png cannot
        /// be loaded or cast.
        /// </summary>
        private static Bitmap DrawDefaultBitmap()
        {
            try
            {
                return (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElbeRix.Flow.Icons.workflow.png"));
            }
            catch
            {
                var bitmap = new Bitmap(32, 32);
                var rectf = new RectangleF(0, 0, 32, 32);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    using (var font = new Font("Tahoma", 15))
                    {
                        graphics.DrawString("X", font, Brushes.Black, rectf);
                    }
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Returns a stream positioned at the start of PNG data: a read-only file stream for a
        /// cached icon, otherwise a memory stream of a newly built one. The caller disposes it. A
        /// name that resolves outside the folder throws ArgumentException from GetPath.
        /// </summary>
        public static Stream IconStream(string iconStringName)
        {
            if (IsAlreadyRendered(iconStringName))
            {
                return ReadRendered(iconStringName);
            }
            var generatedIcon = ServerGetIcon(iconStringName);
            var memoryStream = new MemoryStream();
            generatedIcon.Save(memoryStream, ImageFormat.Png);
            memoryStream.Position = 0;
            return memoryStream;
        }

        private static bool IsAlreadyRendered(string iconString)
        {
            return File.Exists(GetPath(iconString));
        }
        
        private static Stream ReadRendered(string iconString)
        {
            return File.Open(GetPath(iconString), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        private static object ServerIconLock = new object();

        public static Bitmap ServerGetIcon(string iconStringName)
        {
            // The lock keeps concurrent requests from rendering and writing the same file at once.
            // The cache check is repeated inside the lock because another thread may have saved
            // the file in the meantime.
            lock (ServerIconLock)
            {
                if (IsAlreadyRendered(iconStringName))
                {
                    using (var iconStream = ReadRendered(iconStringName))
                    {
                        using (var renderedImage = Image.FromStream(iconStream))
                        {
                            // Copying into a new Bitmap lets the stream and the decoded image be
                            // disposed, since a GDI+ image loaded from a stream needs that stream
                            // for its lifetime.
                            return new Bitmap(renderedImage);
                        }
                    }
                }

                try
                {
                    return GenerateIcon(iconStringName);
                }
                catch
                {
                    // This fallback is not saved, so the next request for the same name tries
                    // generation again.
                    return DrawDefaultBitmap();
                }
            }
        }

        public static Bitmap GetRandomIcon()
        {
            var defaultBitmap = DrawDefaultBitmap();
            var rnd = new System.Random();
            var i1 = rnd.Next(1, MainIconsResources.Count);
            var i2 = rnd.Next(1, MainIconsResources.Count);
            var borderCorrection = 200;

            var iconStringCombined = $"{MainIconsResources[i1 - 1]}-{MainIconsResources[i2 - 1]}-{borderCorrection}";
            var iconStringSingle = $"{MainIconsResources[i1 - 1]}-{borderCorrection}";

            //look for existing icons and use only those

            var iconFiles = Directory.GetFiles(_iconsFolder.ToString(), "*.png").ToList();
            var file1 = iconFiles.FirstOrDefault(x => x.Contains(iconStringCombined));
            var file2 = iconFiles.FirstOrDefault(x => x.Contains(iconStringSingle));

            try
            {
                // An even first index uses the two-part name and an odd one uses the single name.
                // A matching cached file is reused; otherwise the name is generated and saved.
                if (i1 % 2 == 0)
                {
                    return file1 == null ? GenerateIcon(iconStringCombined) : (Bitmap)Image.FromFile(file1);
                }
                return file2 == null ? GenerateIcon(iconStringSingle) : (Bitmap)Image.FromFile(file2);
            }
            catch
            {
                return defaultBitmap;
            }
        }


        private static Bitmap GenerateIcon(string iconStringName)
        {
            var defaultBitmap = DrawDefaultBitmap();

            var iconNameParts = iconStringName.Split('-').ToList();
            // More than two dash parts means a background plus an accessory: "truck-box-200" has
            // three parts, while "truck-200" has two and is single.
            var multiPart = iconNameParts.Count > 2;
            // A failed parse leaves 0, and 0 or any value from 1024 up becomes 64, so "truck-2000"
            // renders at 64.
            int.TryParse(iconNameParts.Last(), out var borderCorrection);

            const int imageSize = 64;

            if (borderCorrection <= 0 || borderCorrection >= 1024)
                borderCorrection = imageSize;

            var backgroundIcon = MainIconsResources.FirstOrDefault(x => x == iconNameParts.FirstOrDefault());
            var streamlineIcon = StreamlineIconsResources.FirstOrDefault(x => x == iconNameParts.FirstOrDefault());

            var accesoryImage = MainIconsResources.FirstOrDefault(x => x == iconNameParts.Skip(1).FirstOrDefault());
            var accesoryStreamImage = StreamlineIconsResources.FirstOrDefault(x => x == iconNameParts.Skip(1).FirstOrDefault());

            // If BuildIcon returns null, the fallback is kept and then saved under the requested
            // name.
            defaultBitmap = IconBuilderFactory.BuildIcon(backgroundIcon, streamlineIcon, accesoryImage, accesoryStreamImage, multiPart, borderCorrection) ?? defaultBitmap;

            SaveIcon(defaultBitmap, iconStringName);

            return defaultBitmap;
        }

        private static string GetPath(string iconString)
        {
            // Ending the folder with exactly one separator keeps the prefix test from matching a
            // sibling such as FlowIcons2. A name like "../x" resolves outside the folder and
            // throws.
            var folder = Path.GetFullPath(_iconsFolder.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var path = Path.GetFullPath(Path.Combine(_iconsFolder.ToString(), $"{iconString}.png"));
            if (!path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Icon name must refer to a file inside the icons folder.", nameof(iconString));
            return path;
        }

        private static void SaveIcon(Bitmap imageToSave, string fileName)
        {
            var path = GetPath(fileName);
            imageToSave.Save(path, ImageFormat.Png);
        }
    }
}
