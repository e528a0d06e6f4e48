/*
 * Opens a stream's content in another app. Once the storage or media read permission is granted,
 * it writes the bytes to one preview file under the app's files directory, exposes that file
 * through a content URI and fires an ACTION_VIEW intent. PreviewFile is the entry point.
 * HandlePermission reports a denial through the error dispatcher, and ActuallyPreviewFile turns
 * its failures, including the lack of a matching viewer, into dispatched errors. Any other
 * exception is only logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content.PM;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.FileProviders
{
    public class FilePreviewHandler : ElbeRix.Flow.Client.Presenter.Shared.FileProvider.IFilePreviewHandler
    {
        private readonly ITopActivity _topActivity;
        private readonly ElbeRix.Flow.Client.Presenter.IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly Presenter.Services.IErrorDispatcher _errorDispatcher;
        private readonly PermissionHandler _permissionHandler;
        private readonly Client.Presenter.Shared.FileProvider.IFilePreviewStrings _filePreviewStrings;
        /// <summary>
        /// API 33 and up requests the three media read permissions, and earlier versions request
        /// write and read external storage; no media location permission is asked here.
        /// </summary>
        private IEnumerable<string> RequiredPerms =>
            global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Tiramisu ? _tiramisuPerms :  _defaultPerms;

        private readonly IEnumerable<string> _defaultPerms = new List<string> { global::Android.Manifest.Permission.WriteExternalStorage, global::Android.Manifest.Permission.ReadExternalStorage};
        private readonly IEnumerable<string> _tiramisuPerms = new List<string> { global::Android.Manifest.Permission.ReadMediaAudio, global::Android.Manifest.Permission.ReadMediaImages, global::Android.Manifest.Permission.ReadMediaVideo};

        public FilePreviewHandler(ITopActivity topActivity, ElbeRix.Flow.Client.Presenter.IExceptionCaughtLogger exceptionCaughtLogger, Presenter.Services.IErrorDispatcher errorDispatcher, PermissionHandler permissionHandler,
        ElbeRix.Flow.Client.Presenter.Shared.FileProvider.IFilePreviewStrings filePreviewStrings)
        {
            _topActivity = topActivity;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _errorDispatcher = errorDispatcher;
            _permissionHandler = permissionHandler;
            _filePreviewStrings = filePreviewStrings;
        }


        /// <summary>
        /// Awaits the permission answer; on a denial it dispatches a PermissionException with the
        /// missing-permission text and returns false, so no file is written.
        /// </summary>
        private async Task<bool> HandlePermission()
        {
            var permissionResponse = await _permissionHandler.RequestPermissionAsync(RequiredPerms);
            if (permissionResponse == Permission.Denied)
            {
                _errorDispatcher.DispatchOnError(ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Response.Failure(
                    ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Failure.WithErrorMessage(new PermissionException(_filePreviewStrings.MissingPermission))));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exceptions from the permission step or from the preview are logged and not rethrown, so
        /// the returned task does not fault.
        /// </summary>
        public async Task PreviewFile(Stream stream, string name, string extension)
        {
            try
            {
                if (!await HandlePermission()) return;
                
                await ActuallyPreviewFile(stream, name, extension); 
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }
        }

        private async Task ActuallyPreviewFile(Stream stream, string name, string extension)
        {
            try
            {
                // One leading dot is dropped, so ".pdf" and "pdf" both give "pdf"; an empty
                // extension gives a file name ending in ".".
                var fileExtension = extension.StartsWith(".") ? extension[1..] : extension;
                var dir = global::Android.App.Application.Context.FilesDir;
                var path = Path.Join(dir.Path, "external_previews");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var directory = new DirectoryInfo(path);
                // The folder is emptied first, so it holds only the latest preview.
                foreach (FileInfo file in directory.GetFiles()) file.Delete();

                // Resolves the combined path and rejects names such as "../x" whose result lies
                // outside the preview folder; the thrown exception is caught below and dispatched.
                var basePath = Path.GetFullPath(path);
                var filePath = Path.GetFullPath(Path.Join(basePath, $"{name}.{fileExtension}"));
                if (!filePath.StartsWith(Path.TrimEndingDirectorySeparator(basePath) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    throw new ArgumentException("File name resolves outside the preview folder.", nameof(name));
                }

                var fileStream = File.Create(filePath);
                // Rewinds the stream so the whole content is copied even if it was read before,
                // which requires a seekable stream.
                stream.Position = 0;
                await stream.CopyToAsync(fileStream);
                await fileStream.FlushAsync();
                fileStream.Close();

                // Content URI from the file provider; the viewer reads the private file through
                // GrantReadUriPermission instead of a raw file path.
                var uri = FileProviderService.GetUriForFile(new Java.IO.File(filePath));
                var mimetype =
                    !string.IsNullOrEmpty(fileExtension)
                        ? global::Android.Webkit.MimeTypeMap.Singleton!.GetMimeTypeFromExtension(fileExtension)
                        : string.Empty;
                // When the extension has no mapping, the type is guessed from the file's leading
                // bytes, and text/plain is used if that also fails.
                var type = !string.IsNullOrEmpty(mimetype)
                    ? mimetype
                    : Java.Net.URLConnection.GuessContentTypeFromStream(File.OpenRead(filePath)) ??
                      "text/plain";

                var pm = global::Android.App.Application.Context.PackageManager;
                var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView);
                intent.SetDataAndType(uri, type);
                intent.SetFlags(global::Android.Content.ActivityFlags.GrantReadUriPermission);
                // ResolveActivity checks that an installed app handles this type before launching;
                // a null result or a missing PackageManager dispatches the missing-activity error
                // instead.
                if (pm != null && intent.ResolveActivity(pm) != null)
                {
                    try
                    {
                        _topActivity.Get().IfSome(a=> a.StartActivity(intent));
                    }
                    catch (global::Android.Content.ActivityNotFoundException)
                    {
                        _errorDispatcher.DispatchOnError(ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Response.Failure(
                            ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Failure.WithErrorMessage(new MissingActivityException(_filePreviewStrings.MissingActivityError))));
                    }
                }
                else
                {
                    _errorDispatcher.DispatchOnError(ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Response.Failure(
                        ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Failure.WithErrorMessage(new MissingActivityException(_filePreviewStrings.MissingActivityError))));
                }
            }
            catch (Exception e)
            {
                // Any failure while writing or launching is dispatched as an error response
                // carrying the exception.
                _errorDispatcher.DispatchOnError( ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Response.Failure(ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Failure.WithErrorMessage(e)) );
            }
        }
    }
}
