/*
 * Internal callback raised when the offline area entry is clicked.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    internal interface IOfflineAreaClickListener
    {
        void OfflineAreaClicked();
    }
}
