/*
 * Defines a grid cell model that carries only one settable integer property.
 */
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Android.Widget;
using Android.Content;

namespace ElbeRix.Flow.Client.Android.Helpers.Grid
{

    public class GridCellViewModel
    {
        public int MyProperty { get; set; }
    }
}
