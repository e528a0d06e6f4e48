/*
 * An input control made of a grey prompt label above a barcode-capable text box, bound to a
 * TextInputViewModel. Assigning ViewModel configures the box from the model: prompt, value, line
 * mode, input type and enabled state. It also subscribes weakly to the model's property changes,
 * TakeFocusEvent and ScanEvent. Attaching to the window clears and renews those subscriptions, and
 * detaching clears them. Each text change is copied back to the model's Value. When no Honeywell
 * or Zebra scanner receiver exists, focus shows a scan icon at the box's right edge, and touching
 * it starts a camera scan whose result fills the box and completes the input.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.WeakSubscription;

using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Helpers.ViewHelper;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	class TextInputView : LinearLayout, IBarCodeHandler, IFocusable
	{
		private readonly BarcodeTextBox editText;
		/// <summary>
		/// Collects successive multiline scans; it is reset to empty on every ViewModel assignment.
		/// </summary>
		private string multiLineScanText;
		private readonly TextView label;
		/// <summary>
		/// Assigned only on devices reporting a camera feature.
		/// </summary>
		readonly EventHandler<View.TouchEventArgs> scanEventHandler;
        /// <summary>
        /// Backing field shared by ViewModel and the explicit IFocusable.ViewModel.
        /// </summary>
        private TextInputViewModel viewModel;

		private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

		public TextInputView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			// The container itself cannot take focus, so focus lands on the edit text.
			Focusable = false;

			label = new TextView(context);
			label.SetTypeface(Typeface.Create("sans-serif", TypefaceStyle.Normal), TypefaceStyle.Normal);
			label.SetTextColor(Resources.GetColor(Resource.Color.baseGrayTextColor));
			label.Focusable = false;

			editText = new BarcodeTextBox(context, this)
			{
				Focusable = true
			};
			editText.TextChanged += EditText_TextChanged;
			editText.FocusChange += EditText_FocusChange;
			editText.SetTextColor(Color.Black);
			editText.SetTypeface(Typeface.Create("sans-serif-medium", TypefaceStyle.Normal), TypefaceStyle.Normal);
			var layoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			// The top margin equals the label height dimension, which places the box below the
			// prompt.
			layoutParams.SetMargins(0, Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputViewLabelHeight)), 0, Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldBottomMargin)));
			layoutParams.AlignWithParent = true;
			editText.LayoutParameters = layoutParams;
			editText.SetPadding(Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldLeftAndRightMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldTopMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldLeftAndRightMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldBottomMargin)));
			editText.Background = Resources.GetDrawable(Resource.Drawable.input_selector);
			// Converts a pixel size into sp by dividing by the scaled density; for example, 48 px
			// at a scaled density of 3.0 gives 16 sp.
			editText.SetTextSize(ComplexUnitType.Sp, Resources.GetDimensionPixelSize(Resource.Dimension.contentContainerTextSize) / Resources.DisplayMetrics.ScaledDensity);

			if (context.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCamera))
			{
				scanEventHandler = (s, e) =>
				{
					if (e.Event.Action == MotionEventActions.Down)
					{
						var barcodeEditText = (BarcodeTextBox)s;
						// Index 2 of the compound drawables is the right drawable, so only touches
						// over the icon start a scan; for example, with Right at 1000 and an icon
						// 96 px wide, a RawX of 904 or more triggers it.
						if (e.Event.RawX >= (barcodeEditText.Right - barcodeEditText.GetCompoundDrawables()[2].Bounds.Width()))
						{
							ScanBarcode(barcodeEditText);
						}
						e.Handled = true;
					}
					e.Handled = false;
				};
			}

			AddView(label);
			AddView(editText);
		}

		void EditText_TextChanged(object sender, TextChangedEventArgs e)
		{
            // Programmatic assignments, such as the value set in the ViewModel setter or a scan
            // result, also pass through here and are written back to the model.
            viewModel.Value = editText.Text;
		}

		void EditText_FocusChange(object sender, FocusChangeEventArgs e)
		{
			var editView = (BarcodeTextBox)sender;
			if (e.HasFocus)
			{
				// The scan icon and touch handler are used only when neither hardware scanner
				// receiver exists; the same test on focus loss removes them.
				if (FlowApplication.HoneywellScannerOrNull == null && FlowApplication.ZebraScannerBroadcastReceiver == null)
				{
					editView.SetCompoundDrawablesWithIntrinsicBounds(null, null, this.Resources.GetDrawable(Resource.Drawable.ScanNFC_Btn), null);
					editView.Touch += scanEventHandler;
				}

				if (ViewModel != null)
				{
					ViewModel.IsFocused = true;
				}

                // Filters are replaced on each focus gain: a single all-caps filter, or an empty
                // array that removes any filter set earlier.
                if (viewModel.ForceUppercase)
                {
                    editText.SetFilters(new IInputFilter[] {new InputFilterAllCaps()});
                }
                else
                {
                    editText.SetFilters(new IInputFilter[0]);
                }
			}
			else
			{
				if (FlowApplication.HoneywellScannerOrNull == null && FlowApplication.ZebraScannerBroadcastReceiver == null)
				{
					editView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
					editView.Touch -= scanEventHandler;
				}

				if (ViewModel != null)
				{
					ViewModel.IsFocused = false;
				}
			}
		}

		/// <summary>
		/// Gives IFocusable the same model, typed as its base class.
		/// </summary>
		ControlViewModelBase IFocusable.ViewModel { get { return viewModel; } }
		public TextInputViewModel ViewModel
		{
			get { return viewModel; }

			set
			{
                // Subscriptions are added on every assignment and only cleared on attach and detach,
                // so reassigning without detaching keeps the earlier subscriptions.
                viewModel = value;
			    if (viewModel != null)
			    {
			        label.ContentDescription = viewModel.ControlIndexPrefix + "label";
			        editText.ContentDescription = viewModel.ControlIndexPrefix + "text";

			        // Clearing this stops scans collected for a previous model from carrying over.
			        multiLineScanText = string.Empty;
			        SubscribeToViewModel();
			        label.Text = viewModel.Prompt;
			        // Gone rather than Invisible, so an empty prompt takes no space.
			        label.Visibility = !string.IsNullOrEmpty(viewModel.Prompt) ? ViewStates.Visible : ViewStates.Gone;

			        editText.Text = viewModel.Value;
                    if (viewModel.Multiline)
                    {
                        editText.SetSingleLine(false);
                        // The minimum height of one line keeps an empty multiline box at a single
                        // text line.
                        editText.SetMinHeight(editText.LineHeight);
                        editText.SetPadding(Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldLeftAndRightMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldTopMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldLeftAndRightMargin)), Convert.ToInt32(Resources.GetDimension(Resource.Dimension.inputFieldBottomMargin)));
                    }
                    else
                    {
                        editText.SetSingleLine(true);
                        editText.SetMaxLines(1);
                    }
			        // The password or no-suggestions choice is made first, but the chain below
			        // always ends in another SetRawInputType call, and that call sets the raw
			        // input type left in place; the password transformation method set here
			        // remains.
			        if (viewModel.PasswordMask)
			        {
			            editText.SetRawInputType(global::Android.Text.InputTypes.TextVariationPassword | global::Android.Text.InputTypes.ClassText);
			            editText.TransformationMethod = new PasswordTransformationMethod();
			        }
			        else if (!viewModel.EnableSuggestions)
			        {
			            editText.SetRawInputType(global::Android.Text.InputTypes.TextFlagNoSuggestions);
			        }
			        if (viewModel.ForceNumericInput)
			        {
			            // With KeyboardCompatibility, the phone keypad is used instead of the
			            // signed decimal number class.
			            if (FlowApplication.KeyboardCompatibility)
			            {
			                editText.SetRawInputType(global::Android.Text.InputTypes.ClassPhone);
			            }
			            else
			            {
			                editText.SetRawInputType(global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagSigned | global::Android.Text.InputTypes.NumberFlagDecimal);
			            }
			        }
			        else if (viewModel.ForceUrlInput)
			        {
			            editText.SetRawInputType(global::Android.Text.InputTypes.TextVariationUri | global::Android.Text.InputTypes.ClassText);
			        }
			        else if (viewModel.ForceEmailInput)
			        {
			            editText.SetRawInputType(global::Android.Text.InputTypes.TextVariationWebEmailAddress | global::Android.Text.InputTypes.ClassText);
			        }
                    else if (viewModel.ForceUppercase)
                    {
			            editText.SetRawInputType(global::Android.Text.InputTypes.TextFlagCapCharacters);
			        }
					else if (viewModel.Multiline)
					{
						editText.SetRawInputType(InputTypes.ClassText | InputTypes.TextFlagImeMultiLine);
					}
                    else
                    {
                        editText.SetRawInputType(global::Android.Text.InputTypes.ClassText);
                    }
     
			        // Enabled and clickable both follow IsEnabled, and ModelOnPropertyChanged
			        // keeps them in step later.
			        editText.Enabled = editText.Clickable = ViewModel.IsEnabled;
			    }

                // A null model hides the control entirely.
                Visibility = viewModel != null ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		void OnBarcodeScanned(object sender, MvxValueEventArgs<string> scanningEventArgs)
		{
			// In multiline mode each scan is appended with a line break and the model is not
			// completed; for example, scans "A" then "B" leave "A", newline, "B", newline.
			if (ViewModel.Multiline)
			{
				multiLineScanText += scanningEventArgs.Value + Environment.NewLine;
				editText.Text = multiLineScanText;
			}
			else
			{
				// A single-line scan replaces the text and completes the input at once.
				editText.Text = scanningEventArgs.Value;
				viewModel.OnComplete();
			}
		}

		void TakeFocus(object sender, EventArgs args)
		{
			// Focus goes to the container first, then to the edit text.
			RequestFocus();
			editText.RequestFocus();
		}

		void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only these three property names are handled, and all others are ignored.
			if (e.PropertyName == "IsEnabled")
			{
				editText.Enabled = editText.Clickable = ViewModel.IsEnabled;
			}
			else if (e.PropertyName == "ScrollToFinished")
			{
                viewModel?.TakeFocus();
			}
			else if (e.PropertyName == "ShowKeyboardForView")
			{
				var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
				// The implicit flag shows the soft keyboard as a non-explicit request.
				imm.ShowSoftInput(editText, ShowFlags.Implicit);
			}
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			// Clearing first prevents duplicate handlers when the view is attached again with the
			// same model.
			subscriptions.Clear();
			if (viewModel != null)
			{
				SubscribeToViewModel();
				editText.Enabled = editText.Clickable = viewModel.IsEnabled;
			}
		}

		private void SubscribeToViewModel()
		{
			subscriptions.Add(viewModel.WeakSubscribe(ModelOnPropertyChanged));
			// The events are looked up by name through reflection, so renaming TakeFocusEvent or
			// ScanEvent on TextInputViewModel breaks these subscriptions at runtime and not at
			// compile time.
			subscriptions.Add(typeof (TextInputViewModel).GetEvent("TakeFocusEvent").WeakSubscribe(viewModel, TakeFocus));
			subscriptions.Add(typeof (TextInputViewModel).GetEvent("ScanEvent").WeakSubscribe<string>(viewModel, OnBarcodeScanned));
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			subscriptions.Clear();
		}

		private async Task ScanBarcode(BarcodeTextBox textBox)
		{
			// The scanner service is resolved from the MvvmCross IoC container on each scan.
			var service = Mvx.Resolve<MvvmCross.Services.Interfaces.IBarcodeScannerService>();
			string result = await service.ScanBarcode(true, true);
			if (!string.IsNullOrEmpty(result))
			{
				// The result is applied through Post, so the text update and OnComplete run on the
				// view's UI thread.
				Post(() =>
				{
					textBox.Text = result;
                    viewModel.OnComplete();
				});
			}
		}

		public void OnBarcodeScanned(string text)
		{
            // Unlike the scan-event handler, this only completes the model and leaves the text
            // unchanged.
            viewModel.OnComplete();
		}
	}
}
