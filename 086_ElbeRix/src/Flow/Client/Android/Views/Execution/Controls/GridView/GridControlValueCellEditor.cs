/*
 * An MvxSpinner that can be inflated from layout XML. Its dialog click override still ends in the
 * base spinner's handling, so choosing an item behaves as it does in MvxSpinner.
 */
using System.Collections;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    internal class GridControlValueCellEditor : MvxSpinner
    {
        public GridControlValueCellEditor(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public override void OnClick(IDialogInterface dialog, [GeneratedEnum] int which)
        {
            IEnumerable items = Adapter.ItemsSource;
            base.OnClick(dialog, which);
        }
    }
}
