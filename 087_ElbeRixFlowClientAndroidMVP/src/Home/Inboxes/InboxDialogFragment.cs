/*
 * Shows the inbox page layout inside a dialog fragment, so the same screen can appear as an
 * overlay instead of a full activity.
 */
using System;

using AndroidX.Fragment.App;

using Android.OS;
using Android.Runtime;
using Android.Views;


namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    public class InboxDialogFragment : DialogFragment
    {
        public InboxDialogFragment()
        {
        }

        /// <summary>
        /// .NET for Android uses this constructor when it wraps an existing Java object; transfer
        /// says who owns the handle.
        /// </summary>
        protected InboxDialogFragment(
            IntPtr javaReference,
            JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState) =>
            inflater.Inflate(Resource.Layout.Page_Inbox, container, false);
    }
}
