/*
 * Full-screen activity that displays an image from a local path passed in the intent extras. It
 * offers a close button and a button to open the image in another app. The extras it reads are
 * imagePath, CloseText, OpenInImageAppText and lastPathSegment, which ImageViewerView fills in.
 * Opening in an app writes the displayed bitmap as a JPEG under lastPathSegment, only if no file
 * of that name exists yet. It then offers a chooser for an ACTION_VIEW intent on that file.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.ImageViewer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.Net;
    using global::Android.OS;
    using global::Android.Webkit;
    using global::Android.Widget;
    using FFImageLoading;
    using FFImageLoading.Cache;
    using FFImageLoading.Views;
    using FFImageLoading.Work;
    using ElbeRix.Flow.Client.Android.Helpers;
    using Environment = global::Android.OS.Environment;
    using File = Java.IO.File;
    using Path = System.IO.Path;
    using Uri = global::Android.Net.Uri;

    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar")]
    public class ImageViewerFullScreenActitivy : Activity
    {
        private ImageViewAsync image;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ImageViewerFullScreenLayout);
            image = FindViewById<ImageViewAsync>(Resource.Id.imgView);

            var extras = Intent.Extras;
            // Intent.Extras must be present. The image is loaded from this local file path, not
            // from a URL.
            var imagePath = extras.GetString("imagePath");
            SetImage(image, imagePath);

            this.DoById<Button>(
                Resource.Id.model_open_close_button,
                closeButton =>
                    {
                        // Button texts fall back to the defaults when the extras lack them.
                        closeButton.Text = extras.GetString("CloseText", "Close");
                        closeButton.Click += (sender, args) => { this.Finish(); };
                    });

            this.DoById<Button>(
                Resource.Id.model_open_universalviewer_button,
                btnOpenInApp =>
                {
                    var openInAppText = extras.GetString("OpenInImageAppText", "Open in image app");
                    btnOpenInApp.Text = openInAppText;
                    btnOpenInApp.Click += (sender, args) =>
                    {
                        // The cast takes whatever drawable the view holds at click time,
                        // placeholder or loaded image; it must be a BitmapDrawable.
                        var imageDrawable = (BitmapDrawable)image.Drawable;

                        var folder = "imageViewerFiles";
                        // The target folder is imageViewerFiles under the public external
                        // directory returned for the temp path name.
                        var filepath = $"{Environment.GetExternalStoragePublicDirectory(Path.GetTempPath())}/{folder}";

                        File dir = new File(filepath);
                        if (!dir.Exists())
                        {
                            dir.Mkdirs();
                        }

                        var filename = extras.GetString("lastPathSegment");
                        // Without lastPathSegment there is no file name, so the activity closes
                        // instead.
                        if (filename != null)
                        {
                            var newfile = new File(dir, filename);
                            // An existing file of the same name is reused unchanged, so the bitmap
                            // is written only the first time.
                            if (!newfile.Exists())
                            {
                                SaveFileToCache(filepath, filename, imageDrawable);
                            }
                            ShowImageInActionView(newfile, filename, openInAppText);
                        }
                        else
                        {
                            Finish();
                        }
                    };
                });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            image?.Dispose();
        }

        /// <summary>
        /// Writes the bitmap as a JPEG at quality 100 whatever the name's extension. Any exception
        /// is printed to the console and swallowed, so the caller goes on to open the file either
        /// way.
        /// </summary>
        private static void SaveFileToCache(string filePath, string filename, BitmapDrawable imageDrawable)
        {
            try
            {
                string path = Path.Combine(filePath, filename);
                using (var fileStream = new FileStream(path, System.IO.FileMode.Create))
                {
                    imageDrawable.Bitmap.Compress(global::Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, fileStream);
                    fileStream.Flush();
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void ShowImageInActionView(File file, string filename, string chooserTitle)
        {
            // The extension is the text after the last dot; a name with no dot gets "png". For
            // example, "scan.v2.JPG" yields "jpg" after lower-casing.
            var splittedFilename = filename.Split('.');
            var extension = splittedFilename.Length == 1 ? "png" : splittedFilename.Last();

            var intent = new Intent(Intent.ActionView);
            var mimeTypes = MimeTypeMap.Singleton;
            var mime = mimeTypes.GetMimeTypeFromExtension(extension.ToLower(CultureInfo.InvariantCulture));
            intent.SetType(mime);
            // SetDataAndType replaces the type set above. An extension MimeTypeMap does not know
            // yields a null type.
            intent.SetDataAndType(Uri.FromFile(file), mime);
            intent.PutExtra(Intent.ExtraStream, Uri.FromFile(file));

            Intent chooser = Intent.CreateChooser(intent, chooserTitle);
            // The chooser is started only when some activity can handle the intent; otherwise the
            // click does nothing.
            if (intent.ResolveActivity(PackageManager) != null)
            {
                RunOnUiThread(() => { StartActivity(chooser); });
            }
        }

        private void SetImage(ImageViewAsync imageView, string url)
        {
            // Shows bundled icons while loading and on failure, caches in all layers, and retries
            // up to 3 times with a 200 ms delay.
            ImageService.Instance
                .LoadFile(url)
                .LoadingPlaceholder("icon_download.png", ImageSource.CompiledResource)
                .ErrorPlaceholder("icon_image_upload_blocked.png", ImageSource.CompiledResource)
                .WithCache(CacheType.All)
                .Retry(3, 200).Into(imageView);
        }
    }
}
