/*
 * Lets the presenter layer have the user pick an image, one file or several files through the
 * system content picker, and returns each pick as a task holding optional FileInputData. Each
 * public Select method records the selection kind and allowed suffixes in shared fields. It then
 * asks PermissionHandler for the permissions that fit the SDK level, with ChooseFileHandler as the
 * continuation, and stores a one-shot callback that completes a TaskCompletionSource.
 * ChooseFileHandler builds a GET_CONTENT intent and starts it on the top activity under a fixed
 * request code. The host forwards activity results to OnActivityResultHandler, which turns the
 * returned intent into FileInputData and then fires and clears the callback. The shared fields
 * hold one pending pick at a time, and a new Select call replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.FileProviders
{
    public class FilePicker : ElbeRix.Flow.Client.Presenter.Shared.FileProvider.IFilePicker
    {
        /// <summary>
        /// Request code passed to StartActivityForResult for all three selection kinds;
        /// OnActivityResultHandler ignores any result whose code differs.
        /// </summary>
        private const int SelectPictureResultKey = 20055;

        /// <summary>
        /// Selection kind, set by the public Select methods just before the permission request and
        /// read later by ChooseFileHandler to shape the intent.
        /// </summary>
        private FilePicker.Selection _fileSelection;
        private readonly ITopActivity _topActivity;
        private readonly ElbeRix.Flow.Client.Presenter.IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly PermissionHandler _permissionHandler;
        private readonly ElbeRix.Flow.Client.Presenter.Shared.FileProvider.IFileProviderService _fileProviderService;
        /// <summary>
        /// Permissions by API level: 33 (Tiramisu) and up asks for the three media read permissions
        /// plus media location; below 29 (Q) only write and read external storage; 29 to 32 both
        /// storage permissions plus media location.
        /// </summary>
        private System.Collections.Generic.IEnumerable<string> RequiredPerms => 
            global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Tiramisu ? _tiramisuPerms.Concat(_androidQAdditionalPerms) : 
                global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Q ? _defaultPerms : _defaultPerms.Concat(_androidQAdditionalPerms);
        /// <summary>
        /// One-shot continuation for the pending pick; while it is None, a result that arrives has
        /// nothing to call and is dropped.
        /// </summary>
        private ElbeRix.Framework.Util.IMaybe<System.Action<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>> _callback = ElbeRix.Framework.Util.Actually.No<System.Action<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>>();
        /// <summary>
        /// Suffix filter from the last SelectFile or SelectFiles call, or None after SelectImage;
        /// ChooseFileHandler turns it into MIME types when it builds the intent.
        /// </summary>
        private ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.IEnumerable<string>> _allowedSuffixes = ElbeRix.Framework.Util.Actually.No<System.Collections.Generic.IEnumerable<string>>();

        private enum Selection
        {
            FileSelection,
            ImageSelection,
            MultiFileSelection
        }

        private readonly System.Collections.Generic.IEnumerable<string> _androidQAdditionalPerms = new List<string> { global::Android.Manifest.Permission.AccessMediaLocation};
        private readonly System.Collections.Generic.IEnumerable<string> _defaultPerms = new List<string> { global::Android.Manifest.Permission.WriteExternalStorage, global::Android.Manifest.Permission.ReadExternalStorage};
        private readonly System.Collections.Generic.IEnumerable<string> _tiramisuPerms = new List<string> { global::Android.Manifest.Permission.ReadMediaAudio, global::Android.Manifest.Permission.ReadMediaImages, global::Android.Manifest.Permission.ReadMediaVideo};

        public FilePicker(ITopActivity topActivity, ElbeRix.Flow.Client.Presenter.IExceptionCaughtLogger exceptionCaughtLogger, 
            PermissionHandler permissionHandler, ElbeRix.Flow.Client.Presenter.Shared.FileProvider.IFileProviderService fileProviderService)
        {
            _topActivity = topActivity;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _permissionHandler = permissionHandler;
            _fileProviderService = fileProviderService;
        }

        /// <summary>
        /// Hands the picked files (or None) to the pending callback once, then resets it to None so
        /// a later result finds nothing to complete.
        /// </summary>
        private void FileChosenCallbackResult(ElbeRix.Framework.Util.IMaybe<global::Android.Content.Intent> intent)
        {
            _callback.IfSome(cb =>
            {
                cb(HandleIntentResult(intent));
                _callback = ElbeRix.Framework.Util.Actually.No<System.Action<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>>();
            });
        }

        /// <summary>
        /// Gives Some list only when at least one URI yields full file info; a null or None intent,
        /// an intent with neither Data nor ClipData items, or any exception gives None. A single
        /// Data URI takes priority over ClipData, which is how a multi-select pick returns several
        /// items.
        /// </summary>
        private ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>> HandleIntentResult(
            ElbeRix.Framework.Util.IMaybe<global::Android.Content.Intent> intent)
        {
            ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>> result = ElbeRix.Framework.Util.Actually.No<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>();
            if (intent == null || intent.IsNone())
            {
                return result;
            }

            try
            {
                intent.IfSome(intentData =>
                {
                    if (intentData.Data != null)
                    {
                        // A single URI whose file info is incomplete leaves the result as None.
                        GetFileFromUri(intentData.Data).IfSome(data => { result = ElbeRix.Framework.Util.Actually.Yes(new List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData> { data }); });
                    }
                    else if (intentData.ClipData is { ItemCount: > 0 })
                    {
                        var fileList = new List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>();

                        for (var i = 0; i < intentData.ClipData.ItemCount; i++)
                        {
                            // Items lacking a name, extension or size are skipped; for example,
                            // three clip items where one size can't be read give a two-item list.
                            GetFileFromUri(intentData.ClipData.GetItemAt(i).Uri).IfSome(fileList.Add);
                        }

                        // A clip whose items were all skipped keeps the result None rather than an
                        // empty list.
                        if (fileList.Any())
                        {
                            result = ElbeRix.Framework.Util.Actually.Yes(fileList);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // The exception is logged and the outcome is the same as no pick.
                _exceptionCaughtLogger.Caught(e);
                return ElbeRix.Framework.Util.Actually.No<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>();
            }
            return result;
        }

        /// <summary>
        /// Builds FileInputData with the URI string as FilePath and fills the name, extension and
        /// size from the file provider service. The item counts only if all three are Some;
        /// otherwise it returns None, even when some fields were already set.
        /// </summary>
        private ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData> GetFileFromUri(global::Android.Net.Uri uri)
        {
            var maybeFile = new ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData { FilePath = uri.ToString() };

            var maybeFileName = _fileProviderService.GetFileName(uri.ToString());
            var maybeExtension = _fileProviderService.GetFileExtension(uri.ToString());
            var maybeFileSize = _fileProviderService.GetFileSize(uri.ToString());

            maybeFileName.IfSome(n => { maybeFile.FileName = n; });
            maybeExtension.IfSome(e => { maybeFile.FileExtension = e; });
            maybeFileSize.IfSome(s => { maybeFile.FileSize = s; });

            return maybeFileName.IsSome() && maybeExtension.IsSome() && maybeFileSize.IsSome()
                ? ElbeRix.Framework.Util.Actually.Yes(maybeFile)
                : ElbeRix.Framework.Util.Actually.No<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>();
        }

        public System.Threading.Tasks.Task<ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>
            SelectImage()
        {
            // Images are filtered by the image MIME type, so any earlier suffix filter is cleared.
            _allowedSuffixes = ElbeRix.Framework.Util.Actually.No<System.Collections.Generic.IEnumerable<string>>();
            _fileSelection = FilePicker.Selection.ImageSelection;
            return SetupSingleTaskSource();
        }

        public System.Threading.Tasks.Task<ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>
            SelectFile(System.Collections.Generic.IEnumerable<string> allowedSuffixes)
        {
            // The suffixes are kept for ChooseFileHandler, which only runs once the permission
            // answer arrives.
            _allowedSuffixes = allowedSuffixes.IfNotNull();
            _fileSelection = FilePicker.Selection.FileSelection;
            return SetupSingleTaskSource();
        }

        public System.Threading.Tasks.Task<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>> SelectFiles(System.Collections.Generic.IEnumerable<string> allowedSuffixes)
        {
            _allowedSuffixes = allowedSuffixes.IfNotNull();
            _fileSelection = FilePicker.Selection.MultiFileSelection;
            return SetupMultiTaskSource();
        }

        /// <summary>
        /// Shares the multi-file path: the callback receives a list and reduces it to one item
        /// through TakeOutSingleResult. The task completes when OnActivityResultHandler or
        /// ChooseFileHandler's denial branch fires the stored callback.
        /// </summary>
        private System.Threading.Tasks.Task<ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>> SetupSingleTaskSource()
        {
            var taskSource = new System.Threading.Tasks.TaskCompletionSource<ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>();

            _permissionHandler.RequestPermission(RequiredPerms, ChooseFileHandler);
            
            _callback = ElbeRix.Framework.Util.Actually.Yes<Action<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>>(result =>
            {
                // TrySetResult ignores any second completion of the same task.
                taskSource.TrySetResult(TakeOutSingleResult(result));
            });
            return taskSource.Task;
        }

        /// <summary>
        /// A None input stays None; a Some list is reduced to its first element through
        /// Actually.IfNotNull, so a two-file clip result yields only the first file.
        /// </summary>
        private ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData> TakeOutSingleResult(
            ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>> data)
        {
            ElbeRix.Framework.Util.IMaybe<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData> result = ElbeRix.Framework.Util.Actually.No<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>();
            data.IfSome(x =>
            {
                result = ElbeRix.Framework.Util.Actually.IfNotNull(x.FirstOrDefault()) ;
            });
            return result;
        }
        
        /// <summary>
        /// Same flow as the single variant, but the list result is passed to the task unchanged.
        /// </summary>
        private System.Threading.Tasks.Task<ElbeRix.Framework.Util.IMaybe<List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>> SetupMultiTaskSource()
        {
            var taskSource = new System.Threading.Tasks.TaskCompletionSource<ElbeRix.Framework.Util.IMaybe<List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>();
            _permissionHandler.RequestPermission(RequiredPerms , ChooseFileHandler);

            _callback = ElbeRix.Framework.Util.Actually.Yes<Action<ElbeRix.Framework.Util.IMaybe<System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.FileProvider.FileInputData>>>>(result =>
            {
                taskSource.TrySetResult(result);
            });
            return taskSource.Task;
        }

        /// <summary>
        /// Continuation of the permission request. A denial or a missing top activity completes the
        /// pending callback with None, so the awaiting task still finishes.
        /// </summary>
        private void ChooseFileHandler(Permission permission)
        {
            if (permission == Permission.Denied || _topActivity.Get().IsNone())
            {
                FileChosenCallbackResult(ElbeRix.Framework.Util.Actually.No<global::Android.Content.Intent>());
                return;
            }
            
            // ACTION_GET_CONTENT opens the system picker, which returns content URIs.
            var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionGetContent);
            switch (_fileSelection)
            {
                case FilePicker.Selection.ImageSelection:
                    intent.SetType("image/*");
                    break;
                case FilePicker.Selection.FileSelection:
                case FilePicker.Selection.MultiFileSelection:
                    // When no suffixes are set, any type is accepted for file picks.
                    intent.SetType("*/*");
                    // The first MIME type becomes the intent type and the full array goes into
                    // EXTRA_MIME_TYPES; for example, [".pdf", "png"] gives the type
                    // application/pdf and the extras [application/pdf, image/png].
                    _allowedSuffixes.IfSome(suffixes =>
                    {
                        var mimeTypes = SuffixesToMimeTypes(suffixes);
                        intent.SetType(mimeTypes.Length > 0 ? mimeTypes.First() : "*/*");

                        if (mimeTypes.Length > 0)
                        {
                            intent.PutExtra(global::Android.Content.Intent.ExtraMimeTypes, mimeTypes);
                        }
                    });

                    // Only multi-selection lets the picker return several items, and those arrive
                    // as ClipData.
                    if (_fileSelection == FilePicker.Selection.MultiFileSelection)
                    {
                        intent.PutExtra(global::Android.Content.Intent.ExtraAllowMultiple, true);
                    }
                    break;
                default:
                    // An unhandled selection kind is logged, and the method returns without
                    // starting a picker.
                    _exceptionCaughtLogger.Caught(new ElbeRix.Framework.ProgrammerSanityException("File type selection is not implemented."));
                    return;
            }

            // The top activity is read again here; the result comes back through
            // OnActivityResultHandler with this request code.
            _topActivity.Get().IfSome(a => a.StartActivityForResult(intent, SelectPictureResultKey));
        }

        /// <summary>
        /// Maps each suffix to a MIME type, dropping one leading dot and lowercasing only for the
        /// lookup. Unknown suffixes, and those mapped to application/octet-stream, become
        /// application/x-&lt;suffix&gt; with the original casing, so an unmapped ".XYZ" gives
        /// "application/x-XYZ".
        /// </summary>
        private static string[] SuffixesToMimeTypes(System.Collections.Generic.IEnumerable<string> suffixes)
        {
            return suffixes.Select(x =>
            {
                var fileSuffixWithoutDot = x.StartsWith(".") ? x[1..] : x;
                var mimeType = global::Android.Webkit.MimeTypeMap.Singleton?.GetMimeTypeFromExtension(fileSuffixWithoutDot.ToLower());
                return !string.IsNullOrEmpty(mimeType) && mimeType.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase) ||
                       string.IsNullOrEmpty(mimeType)
                    ? "application/x-" + fileSuffixWithoutDot
                    : mimeType;
            }).ToArray();
        }

        /// <summary>
        /// Returns true only for the picker's request code, which tells the caller the result was
        /// consumed. The data intent is wrapped with IfNotNull, and HandleIntentResult treats None
        /// as no pick.
        /// </summary>
        public bool OnActivityResultHandler(int requestCode, global::Android.Content.Intent data)
        {
            if (requestCode != SelectPictureResultKey) return false;

            FileChosenCallbackResult(data.IfNotNull());
            return true;
        }
    }
}
