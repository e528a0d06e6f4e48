/*
 * Dialog fragment whose whole view is the inflated inbox layout, not attached to the container.
 * The protected constructor is the JNI handle form used when wrapping an existing Java object.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    public class InboxDialogFragment : DialogFragment
    {
        public InboxDialogFragment()
        {
        }

        protected InboxDialogFragment(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Control_Inbox, container, false);
        }
    }
}
