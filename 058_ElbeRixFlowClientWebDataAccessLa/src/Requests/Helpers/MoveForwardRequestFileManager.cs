/*
 * Attaches the files uploaded with an HTTP request to the file references of the
 * FileGalleryControl and CameraInputControl entries in a MoveForwardRequest. Each upload is
 * matched by the last backslash-separated segment of its file name against a reference's Name.
 * Camera files, and gallery files in original-size mode, get the raw input stream. Other gallery
 * images are scaled down and re-encoded as JPEG into a new MemoryStream, while non-image gallery
 * files stay raw. The method mutates the FileReferences of an already built request and does
 * nothing when WebCompletedExecution is null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Model.UI;
using NServiceKit.ServiceHost;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers
{
    public class MoveForwardRequestFileManager : IRequestFileManager<MoveForwardRequest>
    {
        public void PopulateFiles(MoveForwardRequest moveForwardRequest, IHttpRequest request)
        {
            if (moveForwardRequest.WebCompletedExecution == null)
                return;
            foreach (var control in moveForwardRequest.WebCompletedExecution.Controls)
            {
                if(control is FileGalleryControl)
                {
                    var fileGallery = control as FileGalleryControl;

                    // Original size applies either when the mode is UserDefinedSize and the
                    // user-defined size is Original, or when the mode itself is Original.
                    if ( (fileGallery.SelectedImageSizeMode == (int)ImageSizeMode.UserDefinedSize && fileGallery.UserDefinedSize == (int)UserDefinedImageSizeMode.Original) ||
                         fileGallery.SelectedImageSizeMode == (int)ImageSizeMode.Original)
                    {
                        foreach (var fileref in fileGallery.FileReferences)
                        {
                            // When several uploads share the same last segment, each one is
                            // assigned in turn, so the last match wins.
                            foreach (var file in request.Files.Where(file => { return LastSegmentFromPath(file.FileName).Equals(fileref.Name); }))
                            {
                                fileref.File = file.InputStream;
                            }

                        }
                    }
                    else
                    {
                        foreach (var fileref in fileGallery.FileReferences)
                        {
                            foreach (var file in request.Files.Where(file => { return LastSegmentFromPath(file.FileName).Equals(fileref.Name); }))
                            {
                                if (IsImage(file))
                                {
                                    // In UserDefinedSize mode, the user-defined value picks the
                                    // divisor. Otherwise, the SelectedImageSizeMode number itself
                                    // is passed on and looked up against the
                                    // UserDefinedImageSizeMode cases.
                                    if (fileGallery.SelectedImageSizeMode == (int)ImageSizeMode.UserDefinedSize)
                                    {
                                        fileref.File = ResizeImage(file, fileGallery.UserDefinedSize);
                                    }
                                    else
                                    {
                                        fileref.File = ResizeImage(file, fileGallery.SelectedImageSizeMode);
                                    }
                                }
                                else
                                {
                                    fileref.File = file.InputStream;
                                }
                               
                            }
                        }
                    } 
                }
                else if (control is CameraInputControl)
                {
                    foreach (var fileref in (control as CameraInputControl).FileReferences)
                    {
                        foreach (var file in request.Files.Where(file => { return LastSegmentFromPath(file.FileName).Equals(fileref.Name); }))
                        {
                            fileref.File = file.InputStream;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the divisor applied to both image dimensions. Low500 gives 2, Medium1080 gives
        /// 1.4 and High1920 gives 1.14, and any other value gives 1, which leaves the size
        /// unchanged.
        /// </summary>
        private float GetImageSizeForMode(int userDefinedSize)
        {
            var size = 1f;

            switch (userDefinedSize)
            {
                case (int)UserDefinedImageSizeMode.Low500: size = 2f; break;
                case (int)UserDefinedImageSizeMode.Medium1080: size = 1.4f; break;
                case (int)UserDefinedImageSizeMode.High1920: size = 1.14f; break;
                default: break;
            }
            return size;
        }

        /// <summary>
        /// Width and height are divided by the same divisor, so the aspect ratio holds. For
        /// example, with divisor 2 a 4000x3000 image gives 2000f and 1500f. The ratio 0.5 truncates
        /// to 0, so the block at 547 is skipped and the target is 2000x1500. The result is always
        /// JPEG, whatever the input format.
        /// </summary>
        private System.IO.Stream ResizeImage(IFile file, int userDefinedSize)
        {
            var destByte = new byte[] { };
            var sizeWidth = GetImageSizeForMode(userDefinedSize);
            var sizeHeight = GetImageSizeForMode(userDefinedSize);

            using (var image = Image.FromStream(file?.InputStream))
            {
                var originalHeight = image.Height;
                var originalWidth = image.Width;

                var newWidth = originalWidth / sizeWidth;
                var newHeight = originalHeight / sizeHeight;

                var resizeWidthRatio = (float)newWidth / originalWidth;
                var resizeHeightRatio = (float)newHeight / originalHeight;
                // Both ratios equal 1/divisor, so the minimum is that same value.
                var resizeRatio = Math.Min(resizeWidthRatio, resizeHeightRatio);

                // (int)resizeRatio is non-zero only when the ratio is at least 1, that is, when
                // the divisor is 1. The recomputation then reproduces the original size.
                if ((int)resizeRatio != 0)
                {
                    newHeight = (int)(originalHeight * resizeRatio);
                    newWidth = (int)(originalWidth * resizeRatio);
                }

                // Casting truncates the size. For example, 1000 / 1.4 = 714.28 becomes 714.
                var targetHeight = (int)newHeight;
                var targetWidth = (int)newWidth;

                using (var bitmap = new Bitmap(image, new Size(targetWidth, targetHeight)))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        bitmap.Save(memoryStream, ImageFormat.Jpeg);
                        destByte = memoryStream.ToArray();
                    }
                }
            };

            // Wraps the JPEG bytes in a new MemoryStream positioned at the start.
            return new MemoryStream(destByte);
        }

        private bool IsImage(IFile file)
        {
            var imageExtensions = new List<string>()
            {
                "JPG", "JPE", "BMP", "GIF", "PNG"
            };

            // The text after the last dot is the extension, and it is compared without case.
            // "a.png" counts as an image, but "a.jpeg" does not, because JPEG is not in the list.
            var ext = file.FileName.Split('.').Last();
            return imageExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Strips any backslash-separated directory part, so "C:\pics\a.jpg" becomes "a.jpg".
        /// Forward slashes are left as they are.
        /// </summary>
        private static string LastSegmentFromPath(string path)
        {
            if (!path.Contains('\\'))
                return path;

            return path.Split('\\').Last();
        }
    }
}
