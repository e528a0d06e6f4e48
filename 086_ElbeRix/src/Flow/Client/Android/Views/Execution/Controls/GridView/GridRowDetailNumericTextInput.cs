/*
 * An EditText subclass built from code with only a context, which hooks its focus-change event
 * once it is attached to a window.
 */
using Android.Content;
using Android.Content.PM;
using Android.Util;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    public class GridRowDetailNumericTextInput : global::Android.Widget.EditText
    {
        public GridRowDetailNumericTextInput(Context context)
            : base(context)
        {

        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            this.FocusChange += (sender, args) =>
            {

            };
        }
    }
}
