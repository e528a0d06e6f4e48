/*
 * Shows an image in an embedded MAUI image editor so the user can annotate it, and hands the
 * edited image back to an annotation presenter. OnCreate builds a MAUI context for this activity
 * and reads the file type and a camera or gallery instance id from the intent extras, or from
 * saved state when there are no extras. OnResume passes the activity to ViewInjector with
 * whichever id is set, and Inject enrols with the presenter and starts its initialize action.
 * Initialize sets up the action bar and runs OnStarted, and Started receives a stream factory and
 * builds the editor for image files. The clear menu item later saves an edited image through the
 * presenter's OnSave or just finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Embedding;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using Syncfusion.Maui.Core.Hosting;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.ImageEditor;
using System;
using System.IO;
using System.Threading.Tasks;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.NG.Execution {

#nullable enable
    [Activity(Label = "", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class AnnotationActivity : EjectableLoggedInActivity, IAnnotationView {

		#region Fields

		/// <summary>
		/// Set only when the extras or saved state hold a non-empty camera id; OnResume prefers it
		/// over the gallery id.
		/// </summary>
		private CameraInstanceId? _cameraInstanceId;
		private Guid? _galleryInstanceId;
		private readonly SingleUse<Unenroller> _unenroller = new();
		private IAnnotationPresenter? _presenter;
		private Microsoft.Maui.MauiContext? _mauiContext;
		/// <summary>
		/// Null until SetupImageEditor runs, which is the only place it is assigned, and always
		/// with the image side; the clear menu item closes the activity while it is null.
		/// </summary>
		private IEither<SfImageEditor, Context>? _currentEditor;
		private FileExtensionType _extensionType;

		#endregion

		#region Lifecycle Methods

		protected override void OnCreate(Bundle? savedInstanceState) {

			Window?.SetStatusBarColor(SharedValues.StatusBarColor);

			var builder = MauiApp.CreateBuilder().UseMauiEmbedding<Microsoft.Maui.Controls.Application>().ConfigureSyncfusionCore();
			var mauiApp = builder.Build();
			// ToPlatform in SetupImageEditor needs this context to turn the Syncfusion editor into
			// a native Android view.
			_mauiContext = new Microsoft.Maui.MauiContext(mauiApp.Services, this);
			LocalizationResourceAccessor.ResourceManager = null;
			base.OnCreate(savedInstanceState);

			// Extras take precedence: if they exist but lack the key, GetInt returns 0 and saved
			// state is not consulted. With no extras at all, savedInstanceState is dereferenced
			// without a null check.
			_extensionType = (FileExtensionType) (Intent?.Extras?.GetInt(ExecutionBundleKeys.ExtensionTypeIdKey) ?? savedInstanceState!.GetInt(ExecutionBundleKeys.ExtensionTypeIdKey));

			var cameraInstance = this.Intent?.Extras?.GetString(ExecutionBundleKeys.CameraInstanceIdKey)
				?? savedInstanceState?.GetString(ExecutionBundleKeys.CameraInstanceIdKey);
			// A missing or empty id leaves the field null; the constructor reads the value again
			// with the same extras-then-saved-state order.
			if(!String.IsNullOrEmpty(cameraInstance)) {
				this._cameraInstanceId = new CameraInstanceId(this.Intent?.Extras?.GetString(ExecutionBundleKeys.CameraInstanceIdKey) ?? savedInstanceState!.GetString(ExecutionBundleKeys.CameraInstanceIdKey)!);
            }

			var galleryInstanceId = this.Intent?.Extras?.GetString(ExecutionBundleKeys.GalleryInstanceIdKey)
				?? savedInstanceState?.GetString(ExecutionBundleKeys.GalleryInstanceIdKey);

			if (!String.IsNullOrEmpty(galleryInstanceId)) {
				this._galleryInstanceId = new Guid( this.Intent?.Extras?.GetString(ExecutionBundleKeys.GalleryInstanceIdKey) ?? savedInstanceState!.GetString(ExecutionBundleKeys.GalleryInstanceIdKey)!);
            }

			this.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Nosensor;
			this.SetContentView(Resource.Layout.activity_annotation);
			this.SetSupportActionBar(this.GetView<Toolbar>(Resource.Id.toolbar));
		}

        protected override void OnResume() {
            base.OnResume();

			// This runs on every resume; Inject ignores a presenter once it has one, so
			// OnInitialize runs once per instance. A camera id wins over a gallery id; with
			// neither, there is nothing to edit.
			if(this._cameraInstanceId != null) {
				ViewInjector.Instance.Inject(this._cameraInstanceId, this);
			} else if(_galleryInstanceId != null) {
				ViewInjector.Instance.Inject(this._galleryInstanceId!.Value, this);
			} else {
				this.Finish();
			}
		}

		/// <summary>
		/// Releases the enrolment that Inject stored, so the presenter stops calling back into a
		/// destroyed activity.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();
			this._unenroller.Do(u => u.Unenrol());
		}

		public override bool OnCreateOptionsMenu(IMenu menu) {
            MenuInflater.Inflate(Resource.Menu.menu_annotation, menu);
            return true;
        }

		public override bool OnOptionsItemSelected(IMenuItem item) {

            // With an image editor, an edited image is handed to OnSave as the GetImageStream
            // delegate (not a stream), and an unedited one simply finishes the activity.
            if (item.ItemId == Resource.Id.clear) {

				if (_currentEditor == null) {
					Close();
					return true;
				}
				

				this._currentEditor.Switch(
					image => {

						if (image.IsImageEdited) {
							this._presenter!.OnSave.Run(image.GetImageStream);
						} else {
							this.Finish();
						}

					},
					pdf => {

					});

				return true;
            }

			// The up arrow enabled in Initialize closes the activity without saving.
			if(global::Android.Resource.Id.Home == item.ItemId) {
				this.Close();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		#endregion

		#region IView

		public void Inject(IAnnotationPresenter presenter) {
			// The guard stops a second injection from resume from enrolling twice. The enrolment
			// is stored before the field is set so that OnDestroy can undo it.
			if (this._presenter != null) {
				return;
			}
			this._unenroller.Put(presenter.Enrol(this));
			this._presenter = presenter;
			this._presenter.OnInitialize.Start();
		}

		#endregion

		#region IAnnotationView

		public void Initialize(bool busy) {

			SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar?.SetDisplayShowHomeEnabled(true);
			

			UpdateProcess(busy);
			_presenter!.OnStarted.Run();

		}

		public async Task Started(Func<Task<Stream>> value) {

			// The type comes from OnCreate; any type other than Image or Pdf finishes the
			// activity.
			if(_extensionType == FileExtensionType.Image) {
				this.SetupImageEditor(value);
			} else if(this._extensionType == FileExtensionType.Pdf) {
				await this.SetupPdfEditor(value);
			} else {
				this.Finish();
			}

		}

		private async Task SetupPdfEditor(Func<Task<Stream>> value) {

		}

		private void SetupImageEditor(Func<Task<Stream>> value) {
			var imageEfitor = new SfImageEditor {
				ShowToolbar = true,
			};
			// Browse and Save are hidden, so saving only goes through the clear menu item; Text is
			// also hidden below API level 29.
			imageEfitor.SetToolbarItemVisibility("Browse", false);
			imageEfitor.SetToolbarItemVisibility("Save", false);
			if (!OperatingSystem.IsAndroidVersionAtLeast(29)) {
				imageEfitor.SetToolbarItemVisibility("Text", false);
			}
			// The stream factory runs only when the editor loads its source, and the cancellation
			// token is ignored.
			imageEfitor.Source = ImageSource.FromStream(async (_) => {
				return await value();
			});

			this._currentEditor = new Either<SfImageEditor, Context>(imageEfitor);
			this.BindView(this.GetView<ViewGroup>(Resource.Id.fragment_container), imageEfitor.ToPlatform(_mauiContext!));

		}

		private void BindView(ViewGroup viewGroup, global::Android.Views.View view) {
			// Clearing the container first means a repeated Started call replaces the editor
			// instead of stacking a second one.
			viewGroup.RemoveAllViews();
			viewGroup.AddView(view);
		}

		public void UpdateProcess(bool busy) {
			if (busy) {
				ProgressOverlay?.Show();
				return;
			}
			ProgressOverlay?.Hide();
		}

		public void Close() {
			this._currentEditor?.Switch(
				image => { },
				pdf => { }
			);

			// Finishes whatever the editor state is; nothing is saved on this path.
			this.Finish();
		}

		#endregion


	}
#nullable disable
}
