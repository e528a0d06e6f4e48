/*
 * Lets the user take a photo or pick one from the library on Android, and returns it as a JPEG
 * media result. TakeOrSelectPicture first checks for a camera feature. It then shows a dialog that
 * cannot be dismissed, whose buttons complete a boolean task. Finally it requests storage and
 * camera permissions and runs TakePicture or SelectPicture through the MvvmCross picture chooser.
 * Dialog texts come from the current session's translations, so a session must exist.
 */
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Plugins.PictureChooser;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Strings;
using System;
using System.Threading.Tasks;


namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidCameraInputService : ICameraInputService
    {
        /// <summary>
        /// This is read on every access, so the texts follow whichever session is current when the
        /// dialog is built.
        /// </summary>
        private Translations translations
        {
            get
            {
                return App.Instance.State.Session.Translations;
            }
        }

        public async Task<CameraInputMediaResult> TakeOrSelectPicture(bool includeVideo)
        {
            var tcs = new TaskCompletionSource<bool>();
            var cameraTask = new TaskCompletionSource<CameraInputMediaResult>();
            var hasFeatureService = Mvx.Resolve<IHasFeatureService>();

            if (!hasFeatureService.HaveCameraFeature())
            {
                Mvx.Resolve<IDialogService>().ShowOkDialog("No camera feature", "This device doesn’t have a camera", "OK");
                tcs.TrySetResult(false);
                // With no camera there is nothing to take, so an empty result is returned.
                return null;
            }
            // Because the dialog cannot be dismissed, only its two buttons complete tcs: Camera
            // gives true and Library gives false.
            new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity)
                .SetMessage(translations.ChooseFileOrTakePicture)
                .SetTitle(translations.TakeOrChoosePicture)
                .SetPositiveButton(translations.Camera, (s, e) =>
                {
                    tcs.TrySetResult(true);
                })
                .SetNegativeButton(translations.Library, (s, e) =>
                {
                    tcs.TrySetResult(false);
                })
                .SetCancelable(false)
                .Show();

            var takePicture = await tcs.Task;
            var permissionsService = Mvx.Resolve<IPermissionsService>();
            // Both permissions are requested whichever source was chosen, and on denial the result
            // is null.
            await permissionsService.EnsurePermission(new[] { FlowPermission.Storage, FlowPermission.Camera }, async () =>
            {
                cameraTask.SetResult(takePicture ? await TakePicture(includeVideo) : await SelectPicture(includeVideo));
            }, () =>
            {
                cameraTask.SetResult(null);
            });
            return await cameraTask.Task;
        }

        public async Task<CameraInputMediaResult> SelectPicture(bool includeVideo)
        {
            var pictureChooserTask = Mvx.Resolve<IMvxPictureChooserTask>();
            // int.MaxValue is passed as the maximum pixel dimension and 95 as the JPEG quality.
            var picture = await pictureChooserTask.ChoosePictureFromLibraryAsync(int.MaxValue, 95);
            return new CameraInputMediaResult(picture, "jpg");
        }

        public async Task<CameraInputMediaResult> TakePicture(bool includeVideo)
        {
            var pictureChooserTask = Mvx.Resolve<IMvxPictureChooserTask>();
            var picture = await pictureChooserTask.TakePictureAsync(int.MaxValue, 95);
            // The extension is fixed to jpg on both paths.
            return new CameraInputMediaResult(picture, "jpg");
        }
    }
}
