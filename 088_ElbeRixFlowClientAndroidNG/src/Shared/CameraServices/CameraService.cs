/*
 * Takes a photo through the system camera app into a newly created media file and returns its
 * path, name, extension and size, optionally writing the device location into the image's EXIF
 * data. TakePicture picks permissions by Android version and the GPS preference, starts a location
 * lookup, subscribes to the top-activity stream, and launches the capture intent through
 * IntermediateActivity. When the launching activity type comes back to the top, HandleIntentResult
 * reads the file details. The fields _outputUri, _includeGps and _gpsLocation are set by
 * TakePicture and read by HandleIntentResult.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using Android.OS;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using System.Threading.Tasks;
using Android.Provider;
using ElbeRix.Flow.Client.Android.NG.Shared.FileProviders;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Gps;
using AndroidX.ExifInterface.Media;
using AndroidX.AppCompat.App;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System.Linq;
using AndroidX.Core.Content;
using Application = Android.App.Application;
using Permission = Android.Content.PM.Permission;
using Result = Android.App.Result;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.NG.Shared.CameraServices
{
    public class CameraService : ICameraService
    {
        /// <summary>
        /// Request code under which IntermediateActivity starts the capture intent.
        /// </summary>
        private const int CameraPictureResultKey = 20054;
 
        /// <summary>
        /// Cleared before each launch and set when the capture intent is prepared;
        /// HandleIntentResult returns nothing while it is null.
        /// </summary>
        private Uri? _outputUri;
        /// <summary>
        /// True only when all requested permissions, GPS ones included, were granted and the GPS
        /// preference is on.
        /// </summary>
        private bool _includeGps;
        /// <summary>
        /// Lookup started before the camera opens, so it runs while the user takes the picture;
        /// HandleIntentResult awaits it.
        /// </summary>
        private Task<IMaybe<GpsLocation>>? _gpsLocation;

        private readonly ITopActivity _topActivity;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly PermissionHandler _permissionHandler;
        private readonly FileProviderService _fileProviderService;
        private readonly IGpsService _gpsService;
        private readonly IPreferences _preferences;

        private readonly IEnumerable<string> _defaultPerms = new List<string>
        {
            global::Android.Manifest.Permission.Camera,
            global::Android.Manifest.Permission.WriteExternalStorage,
            global::Android.Manifest.Permission.ReadExternalStorage,
        };

        private readonly IEnumerable<string> _androidQAdditionalPerms = new List<string>
        {
            global::Android.Manifest.Permission.AccessMediaLocation
        };
        
        private readonly IEnumerable<string> _tiramisuPerms = new List<string>
        {
            global::Android.Manifest.Permission.Camera,
            global::Android.Manifest.Permission.ReadMediaAudio,
            global::Android.Manifest.Permission.ReadMediaImages,
            global::Android.Manifest.Permission.ReadMediaVideo
        };

        /// <summary>
        /// API 33 and later use the camera plus granular media-read permissions, API 29 to 32 use
        /// camera and external storage, older versions use only the default three; media location
        /// is added from API 29 on. Example: API 30 yields four permissions.
        /// </summary>
        private IEnumerable<string> RequiredPerms
        {
            get
            {
                if (Build.VERSION.SdkInt >= (BuildVersionCodes)33)
                {
                    return _tiramisuPerms.Concat(_androidQAdditionalPerms);
                }
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    return _defaultPerms.Concat(_androidQAdditionalPerms);
                }
                return _defaultPerms;
            }
        }

        public CameraService(
            ITopActivity topActivity,
            IExceptionCaughtLogger exceptionCaughtLogger,
            PermissionHandler permissionHandler,
            FileProviderService fileProviderService,
            IGpsService gpsService,
            IPreferences preferences)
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
            var context = Application.Context;
            return context.PackageManager?.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCameraAny) ?? false;
        }

        /// <summary>
        /// TakePicture calls this without an argument, so the result-code check passes and only a
        /// null _outputUri yields an empty result there.
        /// </summary>
        private async Task<IMaybe<FileInputData>> HandleIntentResult(Result code = Result.Ok)
        {
            var result = Actually.No<FileInputData>();
            
            if (code != Result.Ok || _outputUri == null)
            {
                return result;
            }

            var fd = new FileInputData { FilePath = _outputUri.ToString() };

            var name = _fileProviderService.GetFileName(_outputUri.ToString());
            var ext = _fileProviderService.GetFileExtension(_outputUri.ToString());
            var size = _fileProviderService.GetFileSize(_outputUri.ToString());
                
            name.IfSome(n => fd.FileName = n);
            ext.IfSome(e => fd.FileExtension = e);
            size.IfSome(s => fd.FileSize = s);

            // The result is returned only when name, extension and size were all found; with the
            // size missing, for example, the result is empty even though FilePath is set.
            if (name.IsSome() &&
                ext.IsSome() &&
                size.IsSome())
            {
                result = Actually.Yes(fd);
            }

            // Location is written only into a picture that produced a result; an empty location
            // leaves the image as captured.
            if (result.IsSome() &&
                _includeGps &&
                _gpsLocation != null)
            {
                (await _gpsLocation)
                    .IfSome(loc => TryWriteLocationToImage(_outputUri, loc));
            }

            return result;
        }
        
        /// <summary>
        /// Opens the image read-write and saves altitude, latitude and longitude into its EXIF
        /// data. Any failure is logged and leaves the image unchanged.
        /// </summary>
        private void TryWriteLocationToImage(Uri uri, GpsLocation location)
        {
            try
            {
                var newUri = uri;
                // From API 29 the original must be requested, or location metadata in the opened
                // media is not available for editing.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    newUri = MediaStore.SetRequireOriginal(uri);
                }

                using var input = Build.VERSION.SdkInt >= BuildVersionCodes.Q
                    ? Application.Context?.ContentResolver?.OpenFile(newUri, "rw", null)
                    : Application.Context?.ContentResolver?.OpenFileDescriptor(newUri, "rw");
                
                // A null descriptor throws here and is caught and logged below like any other
                // failure.
                var exifInputStream = new ExifInterface(input!.FileDescriptor);
                exifInputStream.SetAltitude(location.Altitude);
                exifInputStream.SetLatLong(location.Latitude, location.Longitude);
                exifInputStream.SaveAttributes();
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }
        }

        public async Task<IMaybe<FileInputData>> TakePicture()
        {
            // With the GPS preference on, the location permissions are requested together with the
            // camera and storage ones.
            var permResult = await _permissionHandler.RequestPermissionAsync(!_preferences.CameraGpsPosition ? RequiredPerms : RequiredPerms.Concat(GpsServiceFactory.RequiredPerms));

            _includeGps = permResult == Permission.Granted && _preferences.CameraGpsPosition;
            // If the combined request fails but every camera and storage permission is held, the
            // photo still goes ahead without location. Example: location refused, camera granted,
            // so permResult becomes Granted while _includeGps stays false.
            if (permResult == Permission.Denied && _preferences.CameraGpsPosition)
            {
                if (RequiredPerms.All(p =>
                        AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Application.Context, p) == Permission.Granted))
                {
                    permResult = Permission.Granted;
                }
            }

            if (permResult == Permission.Denied ||
                _topActivity.Get().IsNone())
            {
                return Actually.No<FileInputData>();
            }
            if (_includeGps)
            {
                // Started before launching the camera, with the argument 5000, so the lookup
                // overlaps the time the user spends taking the picture.
                _gpsLocation = _gpsService.GetGpsLocation(5000);
            }
            
            // The top activity is read again here so that the camera is launched from that
            // activity.
            if (!_topActivity.Get().TryGetValue(out var activity))
            {
                return Actually.No<FileInputData>();
            }
            
            var taskSource = new TaskCompletionSource();
            // Completes once the activity type that launched the camera is reported as top again,
            // meaning the user has come back from the camera app.
            var subscription = _topActivity.GetSubscriber().Subscribe(type =>
            {
                if (type == activity.GetType())
                {
                    taskSource.TrySetResult();
                }
            });

            try
            {
                var photo = true;
                var intent = new Intent(photo ? "android.media.action.IMAGE_CAPTURE" : "android.media.action.VIDEO_CAPTURE");
                intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                var prefix = photo ? "IMG" : "VIDEO";
                var ext = photo ? ".jpg" : ".mp4";
                
                // The tick count makes each capture's name distinct, as in IMG_ followed by the
                // ticks and .jpg.
                var name =  prefix + "_" + DateTime.Now.Ticks + ext;
            
                // Clearing first keeps a previous capture's file from being reused; the ??=
                // creates the file only once even if the callback runs again.
                _outputUri = null;
                await IntermediateActivity.StartAsync(activity, intent, CameraPictureResultKey, activityIntent =>
                {
                    _outputUri ??= _fileProviderService.CreateNewMediaFile(name, photo);
                    activityIntent.PutExtra(MediaStore.ExtraOutput, _outputUri);
                });

                // The result is read only after the launching activity is back on top, not when
                // StartAsync returns.
                await taskSource.Task;
                return await HandleIntentResult();
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<FileInputData>();
            }
            finally
            {
                // Runs on every exit path so the top-activity subscription never outlives this
                // call.
                _topActivity.GetSubscriber().Unsubscribe(subscription);
            }
            
            // Reached only after a TaskCanceledException, which is treated as a cancelled capture
            // and not logged.
            return Actually.No<FileInputData>();
        }
    }
}
