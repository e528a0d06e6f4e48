/*
 * Shows a NumericBoxViewModel as a bold prompt label above a large text box that accepts signed
 * decimal numbers. Every text change is written to the model's Value. The model's IsEnabled and
 * OnSelectControl notifications set the box's enabled state and pull focus to this view. On
 * devices with a camera, a focused box shows a scan icon at its right edge. Touching the icon
 * reads a barcode through IBarCodeService, and a code that parses as a decimal fills the box and
 * moves focus forward.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using ElbeRix.Flow.Client.Core.Services;
using Result = global::Android.App.Result;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class NumericBoxView : LinearLayout, IExecutionControl
    {
        /// <summary>
        /// Static, so the typeface is loaded from the assets once and shared by every instance.
        /// </summary>
        private static Typeface typeface;
        private readonly BarcodeTextBox editText;
        private readonly TextView label;
        /// <summary>
        /// Held in a field so the same delegate can be attached when focus arrives and detached
        /// when it leaves. It stays null on devices without a camera.
        /// </summary>
        private readonly EventHandler<View.TouchEventArgs> scanEventHandler;
        private NumericBoxViewModel model;

        public NumericBoxView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (typeface == null)
            {
                typeface = TypefaceRepository.OswaldTypeface(Resources.Assets);
            }
            Orientation = Orientation.Vertical;

            label = new TextView(context);
            label.SetTypeface(Typeface.DefaultBold, global::Android.Graphics.TypefaceStyle.Normal);
            label.SetTextColor(Resources.GetColor(Resource.Color.Primary));

            editText = new BarcodeTextBox(context) { InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal, IsNumeric = true};
            editText.BarcodeScanned += editText_BarcodeScanned;

            editText.SetTypeface(typeface, global::Android.Graphics.TypefaceStyle.Normal);
            editText.SetTextSize(ComplexUnitType.Dip, 32);
            editText.SetBackgroundResource(Resource.Drawable.EditTextFrame);
            // Model must already be set before the text changes. The setter assigns editText.Text
            // after it stores model, so that assignment writes the same value back.
            editText.TextChanged += (s, e) =>
            {
                Model.Value = editText.Text;
            };

            if (context.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCamera))
            {
                scanEventHandler = (s, e) =>
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        var view = s as BarcodeTextBox;
                        // A press counts as a tap on the scan icon when its X lies within the
                        // icon's width of the box's right edge. For example, with Right 500 and a
                        // 48-pixel right drawable (index 2), any RawX of 452 or more starts a
                        // scan.
                        if (e.Event.RawX >= view.Right - view.GetCompoundDrawables()[2].Bounds.Width())
                        {

                            ScanBarcode(view);
                        }

                        e.Handled = true;
                        
                    }
                    
                    e.Handled = false;
                    
                };

                // The icon and the touch handler exist only while the box has focus, so a box
                // without focus has neither.
                editText.FocusChange += (s, e) =>
                {
                    var view = s as BarcodeTextBox;
                    if (e.HasFocus)
                    {
                        view.SetCompoundDrawablesWithIntrinsicBounds(null, null, Resources.GetDrawable(Resource.Drawable.scan), null);
                        view.Touch += scanEventHandler;
                    }
                    else
                    {
                        view.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
                        view.Touch -= scanEventHandler;
                    }
                
                };
            }
            

            AddView(label);
            AddView(editText);
        }

        /// <summary>
        /// Runs when the box reports a scan of its own, and moves the model on to its next control.
        /// </summary>
        void editText_BarcodeScanned(object sender, BarcodeScannedEventArgs e)
        {
            model.OnMoveNextControl();
        }

        public NumericBoxViewModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                    // OnSelectControl is moved along with PropertyChanged, so only the current
                    // model can pull focus to this view.
                    model.OnSelectControl -= model_OnSelectControl;
                }
                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    model.OnSelectControl += model_OnSelectControl;

                    label.Text = value.Prompt;
                    label.Visibility = !string.IsNullOrEmpty(value.Prompt) ? ViewStates.Visible : ViewStates.Gone;
                    editText.Text = model.Value;
                    // Clickable follows Enabled, so a disabled box also ignores clicks.
                    editText.Enabled = editText.Clickable = Model.IsEnabled;
                    
                }
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// The model asks this view to take focus. The control argument is not used.
        /// </summary>
        void model_OnSelectControl(ControlViewModelBase invokecontrol)
        {
            RequestFocus(FocusSearchDirection.Forward);
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                    editText.Enabled = editText.Clickable = Model.IsEnabled;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                // Removed first, so a handler the setter already added is not added twice.
                model.PropertyChanged -= ModelOnPropertyChanged;
                model.PropertyChanged += ModelOnPropertyChanged;
            }
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                // Only PropertyChanged is dropped here. The OnSelectControl subscription stays
                // until Model is replaced.
                model.PropertyChanged -= ModelOnPropertyChanged;
            }
            base.OnDetachedFromWindow();
        }

        private async Task ScanBarcode(BarcodeTextBox textBox)
        {
            // Awaits the scanner service resolved from the MvvmCross container. A failed read, or
            // a code that does not parse as a decimal, leaves the box unchanged.
            var result = await Mvx.Resolve<IBarCodeService>().Read();
            decimal decOut;
            if (result.Success && decimal.TryParse(result.Code, out decOut))
            {
                // Post queues the text and focus update on the view's UI message queue, because
                // the await may have resumed off that thread.
                this.Post(() =>
                {
                    textBox.Text = result.Code;
                    // If no focusable view follows, focus stays in the box.
                    var next = textBox.FocusSearch(FocusSearchDirection.Forward);
                    if (next != null)
                    {
                        next.RequestFocus();
                    }
                });
                
            }
        }


    }
}
