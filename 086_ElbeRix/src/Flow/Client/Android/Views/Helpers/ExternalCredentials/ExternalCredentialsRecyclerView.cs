/*
 * Declares the recycler view for the external credentials list and a selector that maps each
 * item's view model type to its row layout.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.ExternalCredentials;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExternalCredentials
{
    public class ExternalCredentialsRecyclerView : HeaderRecyclerView.HeaderRecyclerView
    {
        public ExternalCredentialsRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExternalCredentialsRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }

    public class ExternalCredentialsTemplateSelector : HeaderRecyclerView.IRecyclerViewTemplateSelector
    {
        /// <summary>
        /// Tests for header, credential and OpenID configuration view models in that order, and
        /// returns 0 for any other item.
        /// </summary>
        public int GetLayoutForType(object item)
        {

            if (item is ExternalCredentialHeaderViewModel)
            {
                return Resource.Layout.ExternalCredentialHeader;
            }

            if (item is ExternalCredentialViewModel)
            {
                return Resource.Layout.ExternalCredential;
            }

            if (item is OpenIdConfigurationViewModel)
            {
                return Resource.Layout.OpenIdConfiguration;
            }

            return 0;
        }

        /// <summary>
        /// Returns false for every item, so nothing here is reported as a header, including the
        /// credential header view model.
        /// </summary>
        public bool IsHeader(object item)
        {
            return false;
        }
    }
}
