/*
 * Lets the user take or choose a picture for a step control and sends the image bytes as the
 * control's output. TakePictureCommand shows an Android dialog asking for camera or library, waits
 * on a TaskCompletionSource for the answer, then asks the MvvmCross picture chooser for a stream
 * that SetPicture copies into Value. WaitFor keeps IsBusy set for the whole flow. IsComplete needs
 * non-empty bytes while IsShooting is false.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.Plugins.PictureChooser;
    using Cirrious.MvvmCross.ViewModels;
    using ElbeRix.Connector.Data;
    using ElbeRix.Flow.Client.Core.Services.Interfaces;
    using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
    using ElbeRix.Flow.Common.Step.Controls;

    using Cirrious.CrossCore.Droid.Platform;

    using global::Android.App;
    using global::Android.Content;

    public class ImagePickerViewModel : ControlViewModelBase
    {
        private readonly string target;
        /// <summary>
        /// Resolved on first use by the command and reused after that.
        /// </summary>
        private IMvxPictureChooserTask pictureChooserTask;
        private readonly IErrorService errorService;
        private object videoDevice;
        private byte[] value;
        private bool isBusy;
        private bool isShooting;
        private bool canDiscard;
        private ICommand takePictureCommand;

        public ImagePickerViewModel(ImagePicker model)
        {
            this.errorService = Mvx.Resolve<IErrorService>();
            this.target = model.Target;
            this.Prompt = model.Prompt;
            // Starts from the model's bytes, so the control can be complete before any picture is
            // taken.
            this.Value = model.Value;
        }

        public string Prompt { get; private set; }

        /// <summary>
        /// IsComplete depends on Value, so both are notified on each assignment.
        /// </summary>
        public byte[] Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                this.RaisePropertyChanged(() => this.Value);
                this.RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        /// <summary>
        /// IsComplete depends on this flag too, so it is notified as well.
        /// </summary>
        public bool IsShooting
        {
            get
            {
                return this.isShooting;
            }

            set
            {
                this.isShooting = value;
                this.RaisePropertyChanged(() => this.IsShooting);
                this.RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public bool CanDiscard
        {
            get
            {
                return this.canDiscard;
            }

            set
            {
                this.canDiscard = value;
                this.RaisePropertyChanged(() => this.CanDiscard);
            }
        }

        public ICommand TakePictureCommand
        {
            get
            {
                // Built on first access and cached, with no can-execute check. Errors go through
                // errorService.ReportOnError, and WaitFor holds IsBusy until the chosen picture
                // has been copied.
                return this.takePictureCommand ??
                       (this.takePictureCommand =
                       new AsyncCommand(
                           () =>
                           this.errorService.ReportOnError(
                               null,
                               () =>
                               this.WaitFor(
                                   async () =>
                                       {
                                           // true means camera, false means library, and null
                                           // means cancelled. TrySetResult keeps only the first
                                           // outcome, so any later event is ignored.
                                           var tcs = new TaskCompletionSource<bool?>();
                                           this.pictureChooserTask = this.pictureChooserTask ?? Mvx.Resolve<IMvxPictureChooserTask>();
                                           // The dialog needs the current top activity. The
                                           // command waits on tcs until a button is pressed, and
                                           // dismissing the dialog without a choice ends it with
                                           // no change.
                                           var builder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
                                           builder.SetMessage("Take picture or choose from library?")
                                               .SetTitle("Take or choose picture");
                                           builder.SetPositiveButton("Camera", (s, e) => tcs.TrySetResult(true));
                                           builder.SetNegativeButton("Library", (s, e) => tcs.TrySetResult(false));
                                           var dialog = builder.Create();
                                           dialog.CancelEvent += (s, e) => tcs.TrySetResult(null);
                                           dialog.Show();
                                           var result = await tcs.Task;
                                           if (result == null)
                                           {
                                               return;
                                           }

                                           if (result == false)
                                           {
                                               // Library pictures are limited to 800 pixels on the
                                               // larger side at quality 95.
                                               var streamLib = await this.pictureChooserTask.ChoosePictureFromLibraryAsync(
                                                   800, 95);
                                               await this.SetPicture(streamLib);
                                           }
                                           else
                                           {
                                               // int.MaxValue as the largest dimension means the
                                               // camera picture is not scaled down.
                                               var streamCam = await this.pictureChooserTask.TakePictureAsync(int.MaxValue, 95);
                                               await this.SetPicture(streamCam);
                                           }
                                       }))));
            }
        }

        public override bool IsComplete
        {
            get { return this.Value != null && this.Value.Length > 0 && !this.IsShooting; }
        }

        public override System.Collections.Generic.KeyValuePair<string, Trinket> Output
        {
            get
            {
                // A null Value becomes an empty array. Each read makes a new GUID file name, so
                // two reads of Output give different names.
                return new System.Collections.Generic.KeyValuePair<string, Trinket>(
                    this.target,
                    new BufferedBinaryStreamTrinket(this.Value ?? new byte[0])
                        {
                            FileName = Guid.NewGuid().ToString() + ".JPG"
                        });
            }
        }

        /// <summary>
        /// Value is cleared first, so the control is not complete while copying. A null stream, as
        /// from a cancelled chooser, leaves Value null and so drops the previous picture. Otherwise
        /// the whole stream is copied into memory.
        /// </summary>
        private async Task SetPicture(Stream stream)
        {
            this.Value = null;
            if (stream == null)
            {
                return;
            }

            var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            this.Value = memoryStream.ToArray();
        }

        /// <summary>
        /// IsBusy is reset in finally, so an error reported from the command still clears it.
        /// </summary>
        private async Task WaitFor(Func<Task> taskFunc)
        {
            this.IsBusy = true;
            try
            {
                await taskFunc();
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
