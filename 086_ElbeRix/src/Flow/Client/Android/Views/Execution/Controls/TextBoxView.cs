/*
 * Edits a TextBoxViewModel's Value in a labelled BarcodeTextBox and writes every text change back
 * to the model. On a device with a camera, the focused box shows a camera icon; tapping it reads a
 * barcode through the resolved scanner service, fills the box and moves focus forward. The Model
 * setter configures input type, line mode and enabled state, and it subscribes to the model's
 * events. Attach and detach manage the property-change subscription.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Graphics;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using System.Threading.Tasks;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{    
    class TextBoxView : LinearLayout, IExecutionControl
    {
        readonly BarcodeTextBox editText;
        readonly TextView label;
        TextBoxViewModel model;
        readonly EventHandler<View.TouchEventArgs> scanEventHandler;

        public TextBoxView(Context context, IAttributeSet attrs) : base (context, attrs)
        {
            label = new TextView(context);
            label.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
            label.SetTextColor(Resources.GetColor(Resource.Color.novablue));
            editText = new BarcodeTextBox (context) { Focusable = true };
            // Copies each edit into model.Value. It also fires when the Model setter assigns the
            // text, and by then model already refers to the new value.
            editText.TextChanged += (s, e) => { model.Value = editText.Text; };
            editText.BarcodeScanned += editText_BarcodeScanned;

            // The camera icon and the scan handler are set up only when the device reports a
            // camera feature.
            if (context.PackageManager.HasSystemFeature("android.hardware.camera"))
            {
                scanEventHandler = (s, e) => 
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        var tb = s as BarcodeTextBox;
                        // Index 2 of the compound drawables is the right-hand icon. A press counts
                        // as an icon tap when RawX is within the icon's width of the box's Right
                        // edge; for example, Right 500 and width 48 give RawX of at least 452.
                        if (e.Event.RawX >= (tb.Right - tb.GetCompoundDrawables()[2].Bounds.Width()))
                        {
                            ScanBarcode(tb);
                        }
                        e.Handled = true;
                    }
                    e.Handled = false;
                };

                // Gaining focus shows the icon and adds the handler, and losing focus removes
                // both, so the two are added and removed in pairs.
                editText.FocusChange += (s, e) => { var tb = s as BarcodeTextBox;
                                                    if (e.HasFocus)
                                                    {
                                                        tb.SetCompoundDrawablesWithIntrinsicBounds(null, null, Resources.GetDrawable(Resource.Drawable.ic_action_camera), null);
                                                        tb.Touch += scanEventHandler;
                                                    } else
                                                    {
                                                        tb.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
                                                        tb.Touch -= scanEventHandler;
                                                    }
                                                  };
            }

            AddView (label);
            AddView (editText);
        }

        /// <summary>
        /// Raised by the model to select this control, which moves keyboard focus into the edit
        /// box.
        /// </summary>
        void model_OnSelectControl(ControlViewModelBase invokeControl)
        {
            editText.RequestFocus(FocusSearchDirection.Forward);
        }

        /// <summary>
        /// A scan reported by the BarcodeTextBox asks the model to move on to the next control.
        /// </summary>
        void editText_BarcodeScanned(object sender, BarcodeScannedEventArgs e)
        {
            model.OnMoveNextControl();
        }

        public TextBoxViewModel Model
        {
            get
            {
                return model;
            }
            set
            {
                // Detaching from the previous model first stops it from driving this view after
                // the model is replaced.
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                    model.OnSelectControl -= model_OnSelectControl;
                }
                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    label.Text = model.Prompt;
                    label.Visibility = (!string.IsNullOrEmpty (model.Prompt) ? ViewStates.Visible : ViewStates.Gone);
                    editText.Text = model.Value;
                    // The password mask takes priority over suggestions. When neither is set,
                    // suggestions are turned off.
                    if (model.PasswordMask)
                        editText.SetRawInputType(InputTypes.ClassText | InputTypes.TextVariationPassword);
                    else if (model.EnableSuggestions)
                        editText.SetRawInputType(InputTypes.TextFlagCapSentences | InputTypes.TextFlagAutoCorrect);
                    else
                        editText.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                    if (model.Multiline)
                    {
                        editText.SetSingleLine(false);
                        // A multi-line box is at least four lines high and keeps its text at the
                        // top; for example, a line height of 20 gives a minimum of 80.
                        editText.SetMinHeight(editText.LineHeight * 4);
                        editText.Gravity = GravityFlags.Top;
                    }
                    else
                    {
                        editText.SetSingleLine(true);
                        editText.SetMaxLines(1);
                    }
                    // Enabled and Clickable follow IsEnabled here, and ModelOnPropertyChanged
                    // updates them whenever that property changes.
                    editText.Enabled = editText.Clickable = Model.IsEnabled;
                    model.OnSelectControl += model_OnSelectControl;
                }
                Visibility = (model != null ? ViewStates.Visible : ViewStates.Gone);
            }
        }
        private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsEnabled changes are acted on, and other property names are ignored.
            if (e.PropertyName == "IsEnabled")
            {
                editText.Enabled = editText.Clickable = Model.IsEnabled;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        /// <summary>
        /// Subscribes again on attach because detaching removes the handler. A handler the Model
        /// setter already added is removed first, so it is added once.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
                model.PropertyChanged += ModelOnPropertyChanged;
            }
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                // The handler is removed on detach so that a model which lives longer does not
                // keep this view reachable through its event.
                model.PropertyChanged -= ModelOnPropertyChanged;
            }
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Resolves the scanner service from the MvvmCross container on each call and awaits one
        /// read. Only a successful read changes anything: the text assignment and the focus move to
        /// the next focusable view are posted to the UI thread. If no next view is found, focus
        /// stays where it is.
        /// </summary>
        private async Task ScanBarcode(BarcodeTextBox textBox)
        {
            var barcodeService = Cirrious.CrossCore.Mvx.Resolve<Acr.MvvmCross.Plugins.BarCodeScanner.IBarCodeService>();
            var result = await barcodeService.Read();
            if (result.Success)
            {
                this.Post(() => { textBox.Text = result.Code; 
                                  var next = textBox.FocusSearch(FocusSearchDirection.Forward);
                                  if (next != null) next.RequestFocus(); });
            }
        }
    }
}
