/*
 * Android view for a subtask's inline header, showing a title, an icon on a theme-coloured
 * background and a row of pills. Inject stores the icon resolver and colour mixer, then starts the
 * presenter's OnInitialize. Initialize fills the child views and depends on both helpers being
 * set.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using static ElbeRix.Flow.Client.Android.NG.ColorCodeExtensions;
using static ElbeRix.Flow.Client.Android.NG.Shared.Util.ViewFinderExtensions;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineHeader
{
    public class SubTaskInlineHeaderView : ControlBase, ISubTaskInlineHeaderView
    {
        private ISubTaskInlineHeaderPresenter _presenter;
        private IIconResolver _iconResolver;
        private IColorMixer _colorMixer;

        public SubTaskInlineHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Stays null until Inject runs.
        /// </summary>
        protected override IControlPresenter ControlPresenter => _presenter;

        public void Inject(ISubTaskInlineHeaderPresenter presenter, IIconResolver iconResolver, IColorMixer colorMixer)
        {
            _iconResolver = iconResolver;
            _colorMixer = colorMixer;
            // The helpers are assigned before OnInitialize starts, so Initialize can use them if
            // it is reached from that start.
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void Initialize(string title, string icon, ColorCode themeColorCode, IReadOnlyCollection<string> pills)
        {
            TitleTextView.Text = title;
            // A null or empty title uses Gone, so the text view takes no layout space.
            TitleTextView.Visibility = !string.IsNullOrEmpty(title) ? ViewStates.Visible : ViewStates.Gone;
            IconView.SetImageDrawable(_iconResolver.Resolve(icon).GetIcon());
            // The icon is tinted white only when the mixer's text colour for the theme equals
            // white, otherwise black. SrcIn keeps the icon's shape and replaces its colour.
            IconView.SetColorFilter(
                _colorMixer.CreateTextColor(themeColorCode).Equals(ColorCode.White) ? Color.White : Color.Black,
                PorterDuff.Mode.SrcIn);
            IconView.SetBackgroundColor(themeColorCode.ToAndroidColor());
            SubTaskItemBinder.BindPills(LayoutInflater.FromContext(Context), PillsLayout, pills);
        }

        /// <summary>
        /// Child views are looked up again on each access and are not cached.
        /// </summary>
        private TextView TitleTextView => this.TextView(Resource.Id.inlineSubTaskTitleView);
        private ImageView IconView => this.ImageView(Resource.Id.inlineSubTaskIconView);
        private ViewGroup PillsLayout => this.ViewGroup(Resource.Id.inlineSubTaskPillsLayout);
    }
}
