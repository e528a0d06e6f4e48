/*
 * Builds the list of input and display controls for a user step. The layout hands its items to
 * ControlAdapter, which maps each control view model type to a layout resource and lets the
 * MvvmCross base adapter inflate and bind that template. When the view is attached to a window,
 * focus is moved off the first text field onto the next focusable view.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Execution
{
    class UserStepView : MvxLinearLayout
    {
        /// <summary>
        /// Every instance builds its own ControlAdapter; no constructor accepts a different
        /// adapter.
        /// </summary>
        public UserStepView(Context context, IAttributeSet attrs)
            : base(context, attrs, new ControlAdapter(context))
        {
            // The handler runs on every attach, so focus is reset each time the view is attached
            // to a window, not only the first time.
            ViewAttachedToWindow += (s, e) =>
                {
                    // Focus goes to the layout first so the forward search starts from it. If the
                    // search finds nothing, focus stays where RequestFocus left it.
                    RequestFocus();
                    // trick to get focus off of first edittext/textbox and let cursor disappear
                    var next = this.FocusSearch(FocusSearchDirection.Forward);
                    if (next != null)
                        next.RequestFocus();
                };
        }

        /// <summary>
        /// Chooses templates for step controls; it overrides only the template choice from the base
        /// adapter.
        /// </summary>
        public class ControlAdapter : MvxAdapterWithChangedEvent
        {
            public ControlAdapter(Context context)
                : base(context)
            {
            }

            /// <summary>
            /// Checks run top to bottom and the first matching type wins, so if one of these view
            /// model types derived from another that is tested earlier, the earlier layout would be
            /// used. A source that matches none of them keeps the templateId passed in. Example: a
            /// SignatureViewModel gets list_item_step_control_signature.
            /// </summary>
            protected override View GetBindableView(View convertView, object source, int templateId)
            {
                if (source is Core.ViewModels.Execution.Controls.CheckBoxViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_checkbox;
                }
                else if (source is Core.ViewModels.Execution.Controls.DatePickerViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_datepicker;
                }
                else if (source is Core.ViewModels.Execution.Controls.HeaderViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_header;
                }
                else if (source is Core.ViewModels.Execution.Controls.IconViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_icon;
                }
                else if (source is Core.ViewModels.Execution.Controls.ImagePickerViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_imagepicker;
                }
                else if (source is Core.ViewModels.Execution.Controls.LinkViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_link;
                }
                else if (source is Core.ViewModels.Execution.Controls.ListPresentationViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_listpresentation;
                }
                else if (source is Core.ViewModels.Execution.Controls.TablePresentationViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_tablepresentation;
                }
                else if (source is Core.ViewModels.Execution.Controls.ListSelectionViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_listselection;
                }
                else if (source is Core.ViewModels.Execution.Controls.MenuSelectionViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_menuselection;
                }
                else if (source is Core.ViewModels.Execution.Controls.NumericBoxViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_numericbox;
                }
                else if (source is Core.ViewModels.Execution.Controls.RecordFieldViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_recordfield;
                }
                else if (source is Core.ViewModels.Execution.Controls.TextBlockViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_textblock;
                }
                else if (source is Core.ViewModels.Execution.Controls.TextBoxViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_textbox;
                }
                else if (source is Core.ViewModels.Execution.Controls.TimePickerViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_timepicker;
                }
                else if (source is Core.ViewModels.Execution.Controls.YesNoViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_yesno;
                }
                else if (source is Core.ViewModels.Execution.Controls.FilePickerViewModel)
                {
                    // FilePickerViewModel shares the image picker layout rather than having one of
                    // its own.
                    templateId = Resource.Layout.list_item_step_control_imagepicker;
                }
                else if (source is Core.ViewModels.Execution.Controls.SignatureViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_signature;
                }
                else if (source is Core.ViewModels.Execution.Controls.LocationInputViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_locationinput;
                }
                else if (source is Core.ViewModels.Execution.Controls.GridViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_grid;
                }
                else if (source is Core.ViewModels.Execution.Controls.FileBoxViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_file;
                }
                else if (source is Core.ViewModels.Execution.Controls.EditListViewModel)
                {
                    templateId = Resource.Layout.list_item_step_control_editlist;
                }
                // The chosen template id is passed to the base adapter, which creates the bound
                // view for source.
                return base.GetBindableView(convertView, source, templateId);
            }
        }
    }
}
