/*
 * Wraps Android content access for the presenter layer. It reads name, extension and size of
 * content URIs by querying their openable columns, classifies extensions, deletes URIs and opens
 * streams. It also creates new target URIs for exports and camera captures: on API 29 and above as
 * MediaStore entries under an Elberix subfolder, and below that as real files exposed through this
 * class's own FileProvider authority. Most failures are logged and turned into None, false or
 * Document rather than thrown to the caller.
 */
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using Android.Graphics;
using System;
using System.IO;
using Android.Provider;
using Java.IO;
using Android.Net;
using Environment = Android.OS.Environment;

namespace ElbeRix.Flow.Client.Android.NG.Shared.FileProviders
{
    public class FileProviderService : FileProvider, IFileProviderService
    {
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

        public FileProviderService(IExceptionCaughtLogger exceptionCaughtLogger)
        {
            // The instance is created with new rather than by the system, so it resolves its own
            // "<package>.fileprovider" provider info, with meta-data, and attaches it. This gives
            // inherited members such as Delete the context and path configuration they read.
            _exceptionCaughtLogger = exceptionCaughtLogger;

            var info = global::Android.App.Application.Context.PackageManager
                .ResolveContentProvider(global::Android.App.Application.Context.PackageName + ".fileprovider",
                    PackageInfoFlags.MetaData | PackageInfoFlags.UriPermissionPatterns);
            AttachInfo(global::Android.App.Application.Context, info);
        }

        /// <summary>
        /// Get the file size of the file in <paramref name="path"></paramref>.
        /// </summary>
        public IMaybe<long> GetFileSize(string path)
        {
            try
            {
                var uri = global::Android.Net.Uri.Parse(path);

                var cursor = global::Android.App.Application.Context.ContentResolver
                    .Query(uri, null, null, null, null);

                // Only the first row is read. A null cursor or a failing read lands in the catch
                // and yields None.
                cursor.MoveToFirst();
                var sizeIndex = cursor.GetColumnIndex(IOpenableColumns.Size);

                return Actually.Yes(cursor.GetLong(sizeIndex));
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<long>();
            }
        }

        public FileGalleryFileType GetFileType(string extension)
        {
            try
            {
                // For example, ".png" becomes "png", maps to "image/png" and gives Image. Every
                // other MIME type, an unknown extension or a failure gives Document.
                var clean_extension = extension.StartsWith(".") ? extension.Substring(1) : extension;

                var mime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(clean_extension) ?? string.Empty;

                if (mime.StartsWith("image/")) return FileGalleryFileType.Image;
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }

            return FileGalleryFileType.Document;
        }
        public bool DeleteFile(string path)
        {
            try
            {
                var fileUri = global::Android.Net.Uri.Parse(path);

                // Goes through this provider's own Delete, so it acts on URIs of this provider's
                // authority. A non-negative count is treated as success, and an exception gives
                // false.
                return Delete(fileUri, null, null) >= 0;
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return false;
            }
        }

        public IMaybe<string> GetFileExtension(string path)
        {
            try
            {
                var uri = global::Android.Net.Uri.Parse(path);
                var cursor = global::Android.App.Application.Context.ContentResolver.Query(uri, null, null, null, null);
                cursor.MoveToFirst();
                var nameIndex = cursor.GetColumnIndex(IOpenableColumns.DisplayName);
                var fileName = cursor.GetString(nameIndex);

                // The extension keeps its dot, so "report.pdf" gives ".pdf"; a name without an
                // extension gives Some of an empty string, which still counts as present for
                // callers that require Some.
                return Actually.Yes(System.IO.Path.HasExtension(fileName)
                    ? System.IO.Path.GetExtension(fileName)
                    : string.Empty);
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<string>();
            }
        }

        public IMaybe<string> GetFileName(string path)
        {
            try
            {
                var uri = global::Android.Net.Uri.Parse(path);
                // The cursor is disposed when the method exits, on both the success and the error
                // path.
                using var cursor = global::Android.App.Application.Context.ContentResolver.Query(uri, null, null, null, null);
                cursor.MoveToFirst();
                var nameIndex = cursor.GetColumnIndex(IOpenableColumns.DisplayName);

                // For example, "report.pdf" gives "report"; the extension is read separately by
                // GetFileExtension.
                return Actually.Yes(System.IO.Path.GetFileNameWithoutExtension(cursor.GetString(nameIndex)));
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<string>();
            }
        }

        public IMaybe<Task<Stream>> GetFileStream(string path)
        {
            try
            {
                var uri = global::Android.Net.Uri.Parse(path);
                // The stream is opened synchronously and wrapped in an already completed task.
                return Actually.Yes(Task.FromResult(global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri)));
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<Task<Stream>>();
            }
        }

        /// <summary>
        /// On API 29 and above this inserts a MediaStore entry under Documents/Elberix. Below that
        /// it creates a real file in Downloads and shares it through FileProvider. The extension is
        /// used only on the older path.
        /// </summary>
        public global::Android.Net.Uri CreateEmptyTempPreviewFile(string name, string extension, string type, bool replace)
        {
            if((int)Build.VERSION.SdkInt >= 29)
            {
                // Relative path "Documents/Elberix". The replace query below matches this value
                // with a trailing slash added.
                string directory = Environment.DirectoryDocuments + "/Elberix";
                ContentValues contentValues = new ContentValues();

                contentValues.Put(MediaStore.MediaColumns.DisplayName, name);
                contentValues.Put(MediaStore.MediaColumns.MimeType, type);
                contentValues.Put(MediaStore.MediaColumns.RelativePath, directory);

                #region Replace? 

                /* User has to verify permission to delete those files, otherwise
                 * we get an application crash. */
                if (replace)
                {
                    try
                    {
                        // Remove PDF or Image exports/previews/thumbnails if any 
                        var cursor = global::Android.App.Application.Context.ContentResolver.Query(
                            MediaStore.Files.GetContentUri("external_primary"),
                            null,
                            "relative_path=? AND mime_type=? AND owner_package_name=?",
                            new[] { directory + "/", type, global::Android.App.Application.Context.PackageName },
                            null); // Get all remaining of the same type in that directory


                        if(cursor != null && cursor.Count > 0)
                        {
                            // Only the first matching entry is removed per call; further entries
                            // of the same MIME type stay.
                            cursor.MoveToNext();

                            var id = cursor.GetInt(cursor.GetColumnIndex(MediaStore.MediaColumns.Id));
                            var fileUri = global::Android.Content.ContentUris.WithAppendedId(MediaStore.Files.GetContentUri("external_primary"), id);

                            // Only files created by this app can be deleted without a RecoverableSecurityException.
                            global::Android.App.Application.Context.ContentResolver.Delete(fileUri, null, null);

                        }
                        #endregion

                    }
                    catch (Exception)
                    {
                    }
                }

                // Returns the content URI of the new entry, which the caller writes into.
                return global::Android.App.Application.Context.ContentResolver.Insert(MediaStore.Files.GetContentUri("external_primary"), contentValues);
            }
            else
            {
                // On this path the replace flag has no effect. Java's CreateNewFile leaves an
                // existing file of the same name in place.
                Java.IO.File dir = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads);

                var temporaryFile = new Java.IO.File(dir, name + "." + extension);
                temporaryFile.CreateNewFile();

                return GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".fileprovider", temporaryFile);
            }
        }

        /// <summary>A content URI for a file of the app's own, through its "&lt;package&gt;.fileprovider" authority.</summary>
        public static global::Android.Net.Uri GetUriForFile(Java.IO.File file) =>
            GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".fileprovider", file);

        public global::Android.Net.Uri CreateImageFileAndroidQ()
        {
            ContentValues contentValues = new ContentValues();
            // The display name is built from DateTime.Now.Ticks, giving each capture a time-based
            // name in DCIM/Elberix.
            contentValues.Put(MediaStore.MediaColumns.DisplayName, "JPEG_" + DateTime.Now.Ticks.ToString());
            contentValues.Put(MediaStore.MediaColumns.MimeType, "image/jpeg");
            contentValues.Put(MediaStore.MediaColumns.RelativePath, Environment.DirectoryDcim + "/Elberix");

            return  global::Android.App.Application.Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
        }

        /// <summary>
        /// A new photo or video entry for the camera app to write into: a MediaStore entry under
        /// DCIM/Elberix on API 29 and above, otherwise a file in DCIM shared through FileProvider.
        /// </summary>
        public global::Android.Net.Uri CreateNewMediaFile(string name, bool photo)
        {
            // The flag picks both the MIME type and, on API 29 and above, the images or video
            // collection.
            var type = photo ? "image/jpeg" : "video/mp4";
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                var contentValues = new ContentValues();
                contentValues.Put(MediaStore.MediaColumns.DisplayName, name);
                contentValues.Put(MediaStore.MediaColumns.MimeType, type);
                contentValues.Put(MediaStore.MediaColumns.RelativePath, Environment.DirectoryDcim + "/Elberix");
                return global::Android.App.Application.Context.ContentResolver.Insert(
                    photo ? MediaStore.Images.Media.ExternalContentUri : MediaStore.Video.Media.ExternalContentUri, contentValues);
            }

            // The name is used exactly as given; unlike CreateEmptyTempPreviewFile, no extension
            // is appended here.
            var file = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDcim), name);
            file.CreateNewFile();
            return GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".fileprovider", file);
        }

        public global::Android.Net.Uri CreateImageFileAndroidN()
        {
            Java.IO.File storageDir = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDcim);
            // CreateTempFile inserts generated characters between the prefix and ".jpg", so
            // repeated calls get distinct files in DCIM.
            Java.IO.File temporaryFile = Java.IO.File.CreateTempFile("JPEG_" + DateTime.Now.Ticks.ToString(), ".jpg", storageDir);

            return GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".fileprovider", temporaryFile);
        }
    }
}
