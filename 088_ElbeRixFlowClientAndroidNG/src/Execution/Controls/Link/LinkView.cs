/*
 * Displays a link as a tappable card with a large title, a smaller line of text and an icon chosen
 * by the link type. A binder calls Inject, which stores the presenter and starts its
 * initialization, while Initialize fills in the card's text, icon and click handler. A click on
 * the card asks the presenter to open the link, so Inject must have run before any click arrives.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Link
{
    public class LinkView : ControlBase, ILinkView
    {
        private ILinkPresenter _presenter;

        public LinkView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetInnerPadding(12);
        }

        protected override IControlPresenter ControlPresenter => _presenter;

        public void Initialize(string large, string small, LinkType type)
        {
            LargeTextView.Text = large;
            // Null or empty text sets the view to Gone, so it takes no space in the layout.
            LargeTextView.Visibility = !String.IsNullOrEmpty(large) ? ViewStates.Visible : ViewStates.Gone;

            SmallTextView.Text = small;
            SmallTextView.Visibility = !String.IsNullOrEmpty(small) ? ViewStates.Visible : ViewStates.Gone;

            UriIcon.SetImageDrawable(Resources.GetDrawable(IconResource(type)));

            // A later call to Initialize replaces this listener rather than adding a second one.
            LinkCard.SetOnClickListener(new ActionClickListener(LinkClicked));
        }

        /// <summary>
        /// Any type not listed here gets the description icon, the same one Document uses.
        /// </summary>
        private int IconResource(LinkType type)
        {
            switch (type)
            {
                case LinkType.Web:
                    return Resource.Drawable.ic_vector_public;
                case LinkType.Address:
                    return Resource.Drawable.ic_vector_home;
                case LinkType.Document:
                    return Resource.Drawable.ic_vector_description;
                case LinkType.Email:
                    return Resource.Drawable.ic_vector_email;
                case LinkType.Phone:
                    return Resource.Drawable.ic_vector_call;
                default:
                    return Resource.Drawable.ic_vector_description;
            }
        }
        
        public void Inject(ILinkPresenter presenter)
        {
            _presenter = presenter;
            // The presenter is stored before its initialization starts, so any call it makes back
            // into this view finds it set.
            _presenter.OnInitialize.Start();
        }

        private void LinkClicked() => _presenter.OnRequestOpenLink.Run();
        
        private TextView LargeTextView => GetView<TextView>(Resource.Id.linkViewLargeText);
        private TextView SmallTextView => GetView<TextView>(Resource.Id.linkViewSmallText);
        private ImageView UriIcon => GetView<ImageView>(Resource.Id.linkIcon);
        private MaterialCardView LinkCard => GetView<MaterialCardView>(Resource.Id.linkCard);
    }
}
