/*
 * Runs the system file or image chooser and turns what the user picks into FileInputData results.
 * A public Select call records the selection mode and allowed suffixes, requests storage
 * permissions and stores a one-shot callback bound to a TaskCompletionSource. The permission
 * handler calls ChooseFileHandler, which builds an ACTION_GET_CONTENT intent and starts it on the
 * top activity. The host activity must forward its results to OnActivityResultHandler, which reads
 * the picked URIs through IFileProviderService and completes the pending task. Only one request is
 * pending at a time, because mode, suffixes and callback are shared fields.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.FileProviders
{
    public class FilePicker : IFilePicker
    {
        /// <summary>
        /// Request code passed to StartActivityForResult and matched in OnActivityResultHandler to
        /// tell this chooser's result apart from others.
        /// </summary>
        private const int SelectPictureResultKey = 20055;

        /// <summary>
        /// Set by the public Select methods and read later in ChooseFileHandler to decide the
        /// intent's MIME type and whether multiple picks are allowed.
        /// </summary>
        private enum Selection
        {
            FileSelection,
            ImageSelection,
            MultiFileSelection
        }

        private readonly ITopActivity _topActivity;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly PermissionHandler _permissionHandler;
        private readonly IFileProviderService _fileProviderService;
        /// <summary>
        /// The pending completion for the current request; the most recent Select call's callback
        /// is the one that receives the result.
        /// </summary>
        private IMaybe<Action<IMaybe<List<FileInputData>>>> _callback = Actually.No<Action<IMaybe<List<FileInputData>>>>();
        private IMaybe<IEnumerable<string>> _allowedSuffixes = Actually.No<IEnumerable<string>>();
        private Selection _fileSelection = Selection.FileSelection;

        // AndroidQ and above needs ACCESS_MEDIA_LOCATION
        private readonly IEnumerable<string> _androidQAdditionalPerms = new List<string> { global::Android.Manifest.Permission.AccessMediaLocation };

        private readonly IEnumerable<string> _requiredPerms =
            new List<string>
            {
                    global::Android.Manifest.Permission.WriteExternalStorage,
                    global::Android.Manifest.Permission.ReadExternalStorage
            };

        private IEnumerable<string> RequiredPerms
        {
            // On API 28 this yields two permissions; on API 29 and above, three.
            get => (int)Build.VERSION.SdkInt >= 29 ? _requiredPerms.Concat(_androidQAdditionalPerms) : _requiredPerms;
        }

        public FilePicker(ITopActivity topActivity, IExceptionCaughtLogger exceptionCaughtLogger, PermissionHandler permissionHandler, IFileProviderService fileProviderService)
        {
            _topActivity = topActivity;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _permissionHandler = permissionHandler;
            _fileProviderService = fileProviderService;
        }

        /// <summary>
        /// Delivers the result at most once, then clears the callback. If no callback is pending,
        /// the result is dropped.
        /// </summary>
        private void FileChosenCallbackResult(IMaybe<Intent> intent)
        {
            _callback.IfSome(cb =>
            {
                cb(HandleIntentResult(intent));
                _callback = Actually.No<Action<IMaybe<List<FileInputData>>>>(); // Otherwise we'll keep this alive until destruction
            });
        }

        private IMaybe<List<FileInputData>> HandleIntentResult(IMaybe<Intent> intent)
        {
            var result = Actually.No<List<FileInputData>>();

            // A null or empty intent maps straight to None.
            if (intent is null || intent.IsNone())
                return result;

            try
            {
                intent.IfSome(intentData =>
                {
                    // A single URI in Data takes precedence over ClipData.
                    if (intentData.Data != null)
                    {
                        var data = GetFileFromUri(intentData.Data);
                        data.IfSome(f => result = Actually.Yes(new List<FileInputData> { f }));
                    }
                    // Multiple files
                    else if (intentData.ClipData?.ItemCount > 0)
                    {
                        // Items whose metadata cannot be read are skipped. For example, three clip
                        // items where one lacks a size give a list of two; if none succeed, the
                        // result stays None.
                        var multiResult = new List<FileInputData>();
                        for (int i = 0; i < intentData.ClipData.ItemCount; i++)
                        {
                            var data = GetFileFromUri(intentData.ClipData.GetItemAt(i).Uri);
                            data.IfSome(multiResult.Add);
                        }

                        if (multiResult.Any()) result = Actually.Yes(multiResult);
                    }
                });
            }
            catch (Exception e)
            {
                // Any failure while reading URIs is logged and the whole result becomes None, so
                // no partial list is returned.
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<List<FileInputData>>();
            }

            return result;
        }

        private IMaybe<FileInputData> GetFileFromUri(global::Android.Net.Uri uri)
        {
            // FilePath keeps the content URI string, not a file system path.
            var data = new FileInputData { FilePath = uri.ToString() };
            var fileName = _fileProviderService.GetFileName(uri.ToString());
            var fileExtension = _fileProviderService.GetFileExtension(uri.ToString());
            var fileSize = _fileProviderService.GetFileSize(uri.ToString());

            fileName.IfSome(n => data.FileName = n);
            fileExtension.IfSome(e => data.FileExtension = e);
            fileSize.IfSome(s => data.FileSize = s);

            // A file counts only if its name, extension and size could all be read; otherwise None
            // is returned, even if some fields were already filled.
            return fileName.IsSome() && fileExtension.IsSome() && fileSize.IsSome()
                ? Actually.Yes(data)
                : Actually.No<FileInputData>();
        }

        public Task<IMaybe<FileInputData>> SelectImage()
        {
            // Clears suffixes left over from an earlier file request; image mode ignores them
            // anyway.
            _allowedSuffixes = Actually.No<IEnumerable<string>>();
            _fileSelection = Selection.ImageSelection;
            return SetupSingleTaskSource();
        }

        public Task<IMaybe<FileInputData>> SelectFile(IEnumerable<string> allowedSuffixes)
        {
            _allowedSuffixes = Actually.Yes(allowedSuffixes);
            _fileSelection = Selection.FileSelection;
            return SetupSingleTaskSource();
        }

        public Task<IMaybe<List<FileInputData>>> SelectFiles(IEnumerable<string> allowedSuffixes)
        {
            _allowedSuffixes = Actually.Yes(allowedSuffixes);
            _fileSelection = Selection.MultiFileSelection;
            return SetupMultiTaskSource();
        }

        private Task<IMaybe<FileInputData>> SetupSingleTaskSource()
        {
            var taskSource = new TaskCompletionSource<IMaybe<FileInputData>>();

            _permissionHandler.RequestPermission(RequiredPerms, ChooseFileHandler);
            // The callback receives a list, and the single-file task is completed with just its
            // first entry.
            _callback = Actually.Yes<Action<IMaybe<List<FileInputData>>>>(result => taskSource.TrySetResult(TakeOutSingleResult(result)));

            return taskSource.Task;
        }

        private IMaybe<FileInputData> TakeOutSingleResult(IMaybe<List<FileInputData>> data)
        {
            var result = Actually.No<FileInputData>();
            data.IfSome(x => { result = Actually.IfNotNull(x.FirstOrDefault()); });
            return result;
        }

        private Task<IMaybe<List<FileInputData>>> SetupMultiTaskSource()
        {
            var taskSource = new TaskCompletionSource<IMaybe<List<FileInputData>>>();

            _permissionHandler.RequestPermission(RequiredPerms, ChooseFileHandler);
            _callback = Actually.Yes<Action<IMaybe<List<FileInputData>>>>(result => taskSource.TrySetResult(result));

            return taskSource.Task;
        }

        private void ChooseFileHandler(Permission permission)
        {
            // Completes the pending task with None and does not open the chooser.
            if (permission == Permission.Denied || _topActivity.Get().IsNone())
            {
                FileChosenCallbackResult(Actually.No<Intent>());
                return;
            }

            var intent = new Intent(Intent.ActionGetContent);

            // For example, suffixes [".pdf", "PNG"] give the type "application/pdf" and the extra
            // MIME types ["application/pdf", "image/png"], so the chooser filters to both.
            switch (_fileSelection)
            {
                case Selection.ImageSelection:
                {
                    intent.SetType("image/*");
                    break;
                }
                case Selection.FileSelection:
                case Selection.MultiFileSelection:
                {
                    // If no suffixes are set any type is accepted.
                    intent.SetType("*/*");
                    _allowedSuffixes.IfSome(suffixes =>
                    {
                        var mimeTypes = SuffixesToMimeTypes(suffixes);
                        intent.SetType(mimeTypes.Any() ? mimeTypes.First() : "*/*");
                        if (mimeTypes.Any()) intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
                    });
                    // Multi selection differs from single-file selection only by this extra.
                    if (_fileSelection == Selection.MultiFileSelection) intent.PutExtra(Intent.ExtraAllowMultiple, true);

                    break;
                }
                default:
                    // An unknown mode is logged and the chooser is not opened.
                    _exceptionCaughtLogger.Caught(new ProgrammerSanityException("File type selection is not implemented."));
                    return;
            }

            // Checked again here because the activity is looked up anew; if it is gone, nothing is
            // started.
            _topActivity.Get().IfSome(a => a.StartActivityForResult(intent, SelectPictureResultKey));
        }

        private static string[] SuffixesToMimeTypes(IEnumerable<string> suffixes)
        {
            // Strips one leading dot and lowercases for the lookup. Unknown or generic results
            // fall back to "application/x-" plus the suffix in its original case, so "xyz" becomes
            // "application/x-xyz".
            return suffixes
                .Select(x => x.StartsWith(".") ? x.Substring(1) : x)
                .Select(x =>
                {
                    var type = MimeTypeMap.Singleton.GetMimeTypeFromExtension(x.ToLower());
                    // https://developer.android.com/reference/android/webkit/MimeTypeMap#getMimeTypeFromExtension(java.lang.String)
                    return string.IsNullOrEmpty(type) || type.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(type) ? $"application/x-{x}" : type;
                })
                .ToArray();
        }

        public bool OnActivityResultHandler(int requestCode, Intent data)
        {
            // Returning false lets the caller pass other request codes on to their own handlers.
            if (requestCode != SelectPictureResultKey) return false;

            // A null intent completes the pending task with None.
            FileChosenCallbackResult(data != null ? Actually.Yes(data) : Actually.No<Intent>());
            return true;
        }
    }
}
