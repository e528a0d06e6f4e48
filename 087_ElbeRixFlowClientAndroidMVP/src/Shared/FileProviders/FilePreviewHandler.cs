/*
 * Writes a stream's bytes into a temporary file from the file provider service and opens that file
 * in another app through a view intent. PreviewFile is the entry point: it first asks for the
 * storage permissions. Then ActuallyPreviewFile works out a MIME type, copies the data into the
 * file and hands the URI to OpenPreviewIntent. A denied permission or a missing viewer app is
 * reported through the error dispatcher with texts from FilePreviewStrings. Any other exception is
 * logged and swallowed, so callers never see it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using AndroidApplication = Android.App.Application;
using ElbeRix.Framework.Util;
using Failure = ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Failure;
using URLConnection = Java.Net.URLConnection;
using Permission = Android.Content.PM.Permission;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.FileProviders;

public class FilePreviewHandler : IFilePreviewHandler
{
    private readonly ITopActivity _topActivity;
    private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
    private readonly IErrorDispatcher _errorDispatcher;
    private readonly PermissionHandler _permissionHandler;
    private readonly FileProviderService _fileProviderService;

    /// <summary>
    /// Both storage permissions are requested together before every preview.
    /// </summary>
    private readonly IEnumerable<string> _requiredPerms = new List<string>
    {
        global::Android.Manifest.Permission.WriteExternalStorage,
        global::Android.Manifest.Permission.ReadExternalStorage
    };

    /// <summary>
    /// Settable, and only read at the moment an error is dispatched, so replacing it changes the
    /// messages of later failures.
    /// </summary>
    public IFilePreviewStrings FilePreviewStrings { get; set; }

    public FilePreviewHandler(ITopActivity topActivity, IExceptionCaughtLogger exceptionCaughtLogger, IErrorDispatcher errorDispatcher,
        PermissionHandler permissionHandler, FileProviderService fileProviderService, IFilePreviewStrings filePreviewStrings)
    {
        _topActivity = topActivity;
        _exceptionCaughtLogger = exceptionCaughtLogger;
        _errorDispatcher = errorDispatcher;
        _permissionHandler = permissionHandler;
        _fileProviderService = fileProviderService;
        FilePreviewStrings = filePreviewStrings;
    }

    private async Task ActuallyPreviewFile(Stream stream, string name, string extension)
    {
        // For example ".pdf" becomes "pdf" and "pdf" stays as is; a null extension throws here,
        // and PreviewFile catches and logs that.
        var fileExtension = extension.StartsWith(".") ? extension[1..] : extension; // remove "." from start of extension
        // MimeTypeMap expects the extension without the dot; an empty extension skips the lookup
        // entirely.
        var fileMime = !string.IsNullOrEmpty(fileExtension) ? MimeTypeMap.Singleton!.GetMimeTypeFromExtension(fileExtension) : string.Empty;
        // The type is chosen from the extension map first, then by sniffing the stream content,
        // and "text/plain" is the last fallback.
        var mimeType = !string.IsNullOrEmpty(fileMime) ? fileMime : URLConnection.GuessContentTypeFromStream(stream) ?? "text/plain";

        // The same MIME type is used for the temp file and for the intent, so the viewer app is
        // chosen to match the written file.
        var uri = _fileProviderService.CreateEmptyTempPreviewFile(name, fileExtension, mimeType, true);
        await using var output = AndroidApplication.Context.ContentResolver!.OpenOutputStream(uri);
        stream.Position = 0; // we have to reset the steam cursor back to zero or we will get an empty string
        await stream.CopyToAsync(output!);
        // Flushing before the intent is sent makes sure the written bytes are in the file when the
        // viewer opens it.
        await output!.FlushAsync();
        OpenPreviewIntent(uri, mimeType);
    }

    private async Task<bool> HandlePermission()
    {
        var result = await _permissionHandler.RequestPermissionAsync(_requiredPerms);
        // Only an explicit Denied stops the preview; any other result lets it go on.
        if (result == Permission.Denied)
        {
            // The denial is reported through the dispatcher instead of being thrown, so
            // PreviewFile just returns.
            _errorDispatcher.DispatchOnError(Response.Failure(Failure.WithErrorMessage(new PermissionException(FilePreviewStrings.MissingPermission))));
            return false;
        }

        return true;
    }

    public async Task PreviewFile(Stream stream, string name, string extension)
    {
        try
        {
            var hasPermission = await HandlePermission();
            if (!hasPermission) return;
            await ActuallyPreviewFile(stream, name, extension);
        }
        catch (Exception ex)
        {
            _exceptionCaughtLogger.Caught(ex);
        }
    }

    private void OpenPreviewIntent(global::Android.Net.Uri uri, string type)
    {
        var packageManager = AndroidApplication.Context.PackageManager;
        var intent = new Intent(Intent.ActionView);
        intent.SetDataAndType(uri, type);
        intent.AddFlags(ActivityFlags.GrantReadUriPermission); // temporary permission to granted to open the file

        // Checking for a handler first avoids starting an intent nobody can serve; both branches
        // report the same missing-activity error.
        if (intent.ResolveActivity(packageManager!) != null)
        {
            try
            {
                // If there is no top activity, nothing is started and no error is reported.
                _topActivity.Get().IfSome(a => a.StartActivity(intent));
            }
            catch (ActivityNotFoundException)
            {
                _errorDispatcher.DispatchOnError(Response.Failure(Failure.WithErrorMessage(
                    new MissingActivityException(
                        FilePreviewStrings.MissingActivityError))));
            }
        }
        else
        {
            _errorDispatcher.DispatchOnError(Response.Failure(Failure.WithErrorMessage(new MissingActivityException(
                FilePreviewStrings.MissingActivityError))));
        }
    }
}
