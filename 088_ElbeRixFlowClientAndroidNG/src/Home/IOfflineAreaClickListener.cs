/*
 * Internal callback, taking no arguments, raised when the offline area is clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    internal interface IOfflineAreaClickListener
    {
        void OfflineAreaClicked();
    }
}
