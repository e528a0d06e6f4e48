/*
 * Takes a photo through the system camera app and returns the file's data, optionally writing GPS
 * coordinates into its EXIF tags. TakePicture requests permissions and may start a GPS lookup. It
 * then creates the output URI, launches the capture intent from the top activity and awaits a
 * TaskCompletionSource behind a stored callback. The host activity must forward its results to
 * OnActivityResultHandler. A matching request code builds the result from the stored URI and
 * completes that task. _callback, _outputUri, _includeGps and _gpsLocation hold the state of one
 * capture, and starting another before the result arrives replaces them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using AndroidX.ExifInterface.Media;
using ElbeRix.Flow.Client.Android.MVP.Shared.FileProviders;
using ElbeRix.Flow.Client.Android.MVP.Shared.Gps;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.CameraServices
{
	public class CameraService : ICameraService
    {
        /// <summary>
        /// Request code that marks this capture's result among those routed to
        /// OnActivityResultHandler.
        /// </summary>
        private const int CameraPictureResultKey = 20054;
        /// <summary>
        /// Empty until a capture intent has been launched, and cleared again after it has been
        /// invoked.
        /// </summary>
        private IMaybe<Action<IMaybe<FileInputData>>> _callback = Actually.No<Action<IMaybe<FileInputData>>>();
        private global::Android.Net.Uri _outputUri;
        private bool _includeGps;
        private Task<IMaybe<GpsLocation>> _gpsLocation;

        private readonly ITopActivity _topActivity;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly PermissionHandler _permissionHandler;
        private readonly FileProviderService _fileProviderService;
        private readonly IGpsService _gpsService;
        private readonly IPreferences _preferences;


        private readonly IEnumerable<string> _defaultPerms = new List<string>{ "android.permission.CAMERA",
                                                                              "android.permission.WRITE_EXTERNAL_STORAGE",
                                                                              "android.permission.READ_EXTERNAL_STORAGE" };

        private readonly IEnumerable<string> _androidQAdditionalPerms = new List<string> {"android.permission.ACCESS_MEDIA_LOCATION"};

        /// <summary>
        /// On Q and later, ACCESS_MEDIA_LOCATION is requested with the base set.
        /// TryWriteLocationToImage opens the original file through SetRequireOriginal on those
        /// versions.
        /// </summary>
        private IEnumerable<string> RequiredPerms => Build.VERSION.SdkInt >= BuildVersionCodes.Q 
                                                        ? _defaultPerms.Concat(_androidQAdditionalPerms) 
                                                        : _defaultPerms; 

        public CameraService(ITopActivity topActivity, IExceptionCaughtLogger exceptionCaughtLogger, PermissionHandler permissionHandler, 
                             FileProviderService fileProviderService, IGpsService gpsService, IPreferences preferences)
        {
            _topActivity = topActivity;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _permissionHandler = permissionHandler;
            _fileProviderService = fileProviderService;
            _gpsService = gpsService;
            _preferences = preferences;
		}


        public bool IsCameraAvailable()
        {
            return Application.Context.PackageManager.HasSystemFeature("android.hardware.camera.any");
        }


        private void PictureCallbackResult(Result code)
        {
            // The callback receives the awaited result and is then cleared. A later result with
            // the same code, and no new TakePicture, then finds no callback and does nothing.
            _callback.IfSome(async cb =>
            {
                cb(await HandleIntentResult(code));
                _callback = Actually.No<Action<IMaybe<FileInputData>>>();
            });
        }


        private async Task<IMaybe<FileInputData>> HandleIntentResult(Result code)
        {
            var result = Actually.No<FileInputData>();
            // A cancelled capture, or a missing output URI, yields an empty result.
            if (code != Result.Ok || _outputUri == null)
                return result;

            var data = new FileInputData { FilePath = _outputUri.ToString() };

            var name = _fileProviderService.GetFileName(_outputUri.ToString());
            var extension = _fileProviderService.GetFileExtension(_outputUri.ToString());
            var size = _fileProviderService.GetFileSize(_outputUri.ToString());

            name.IfSome(n => data.FileName = n);
            extension.IfSome(e => data.FileExtension = e);
            size.IfSome(s => data.FileSize = s);

            // All three lookups must succeed. For example, if the name and extension are found but
            // the size is not, the result stays empty even though data is partly filled.
            if (name.IsSome() && extension.IsSome() && size.IsSome())
                result = Actually.Yes(data);

            // GPS is awaited only for a successful photo. The lookup started before the camera
            // opened, so it has had the whole capture time to finish.
            if (result.IsSome() && _includeGps && _gpsLocation != null)
            {
                var location = await _gpsLocation;
                location.IfSome(loc => TryWriteLocationToImage(_outputUri, loc));
			}

            return result;
        }


        private void TryWriteLocationToImage(global::Android.Net.Uri uri, GpsLocation location)
        {
            try
            {
                var tmpUri = Build.VERSION.SdkInt >= BuildVersionCodes.Q
               ? MediaStore.SetRequireOriginal(uri)
               : uri;

                // The file is opened read-write because ExifInterface saves its changes back into
                // the same file.
                using (var fileDescriptor = Build.VERSION.SdkInt >= BuildVersionCodes.Q
                       ? Application.Context.ContentResolver.OpenFile(tmpUri, "rw", null)
                       : Application.Context.ContentResolver.OpenFileDescriptor(tmpUri, "rw"))
                {
                    var exif = new ExifInterface(fileDescriptor.FileDescriptor);
                    exif.SetAltitude(location.Altitude);
                    exif.SetLatLong(location.Latitude, location.Longitude);
                    exif.SaveAttributes();
                }
            }
            catch (Exception ex)
            {
                // A failed EXIF write is only logged. The photo result built by HandleIntentResult
                // is still returned.
                _exceptionCaughtLogger.Caught(ex);
            }
        }

        public async Task<IMaybe<FileInputData>> TakePicture()
        {
            var taskSource = new TaskCompletionSource<IMaybe<FileInputData>>();

            var perms = RequiredPerms;
            // The GPS permissions are added to the same request only when the preference asks for
            // a location in photos.
            if (_preferences.CameraGpsPosition)
                perms = perms.Concat(GpsServiceFactory.RequiredPerms);

            var result = await _permissionHandler.RequestPermissionAsync(perms);
            _includeGps = result == Permission.Granted && _preferences.CameraGpsPosition;
            // A combined request can be denied only because location was refused. For example: the
            // user grants camera and storage but denies location, so result is Denied and
            // _includeGps is false. All RequiredPerms are granted, so result becomes Granted and
            // the photo is taken without coordinates.
            if (result == Permission.Denied && _preferences.CameraGpsPosition)
            {
                if (RequiredPerms.All(p => AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Application.Context, p) == Permission.Granted))
                    result = Permission.Granted;
            }

            if (result == Permission.Denied || _topActivity.Get().IsNone())
                return Actually.No<FileInputData>();

            if (_includeGps)
                _gpsLocation = _gpsService.GetGpsLocation(5000);

            try
            {
                var intent = new Intent(global::Android.Provider.MediaStore.ActionImageCapture);

                // Both branches set the same flags and output extra. Only the way the image file
                // is created differs by version.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    _outputUri = _fileProviderService.CreateImageFileAndroidQ();
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput, _outputUri);
                }
                else
                {
                    _outputUri = _fileProviderService.CreateImageFileAndroidN();
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    intent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput, _outputUri);
                }

                _topActivity.Get()
                  .IfSome(a => a.StartActivityForResult(intent, CameraPictureResultKey));
            }
            catch (Exception ex)
            {
                _exceptionCaughtLogger.Caught(ex);
                return Actually.No<FileInputData>();
            }

            // TrySetResult ignores any second completion, so the awaited task finishes once.
            _callback = Actually.Yes<Action<IMaybe<FileInputData>>>((result) => taskSource.TrySetResult(result));
            return await taskSource.Task;
        }


        /// <summary>
        /// Returns false for other request codes so the caller can pass them on to other handlers.
        /// </summary>
        public bool OnActivityResultHandler(int requestCode, Result resultCode)
        {
            if (requestCode != CameraPictureResultKey) return false;

            PictureCallbackResult(resultCode);
            return true;
        }
    }
}
