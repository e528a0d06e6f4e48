/*
 * Hosts an edit list and opens a detail panel for a tapped row. EditListItem calls OnItemClicked,
 * which in opt-in mode checks the row and then calls ShowDetailView. ShowDetailView marks only the
 * tapped row as selected, builds an EditListDetailView inside a dimmed, translucent, full-screen
 * dialog, keeps the dialog and panel views in fields, and slides them in from the right.
 * HideDetailView slides them out and, when that animation ends, dismisses the dialog and clears
 * those view fields.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using Debug = System.Diagnostics.Debug;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class EditListView : RelativeLayout, IExecutionControl
    {
        private Dialog detailDialog;
        private EditListDetailView detailView;
        private EditListViewModel model;
        private Animation inAnimation;
        private Animation outAnimation;
        private RelativeLayout footer;
        private RelativeLayout footerConatainer;
        private ScrollView detailWrapper;

        public EditListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Setting a model only stores it and shows or hides the view. A null model hides it with
        /// Gone.
        /// </summary>
        public EditListViewModel Model
        {
            get { return model; }
            set
            {
                model = value;
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        public void OnItemClicked(EditListItem item)
        {
            // In an enabled opt-in list, tapping an unchecked row checks it. The detail panel
            // opens in every case.
            if (Model.IsEnabled && Model.IsOptIn && !item.Row.IsChecked)
            {
                item.Row.IsChecked = true;
            }

            ShowDetailView(item.Row);
        }

        private void ShowDetailView(EditListViewModel.Row row)
        {
            // Clearing IsSelected on every row first leaves exactly one row selected.
            Model.Rows.ToList().ForEach((EditListViewModel.Row inRow) => inRow.IsSelected = false);
            Model.SelectedRow = row;
            Model.SelectedRow.IsSelected = true;
            
            RelativeLayout container = new RelativeLayout(Context);
            // Taps on the container outside the panel, such as the strip to its left, close the
            // panel.
            container.Click += DetailDialogContainer_Click;

            ScrollView scroller = new ScrollView(Context);
            scroller.SetBackgroundColor(Color.ParseColor("#ffefefef"));
            
            var view = new EditListDetailView(Context);
            view.Orientation = Orientation.Vertical;
            view.LayoutParameters = new ActionBar.LayoutParams(ActionBar.LayoutParams.MatchParent, ActionBar.LayoutParams.WrapContent);

            var dialog = new Dialog(Context, global::Android.Resource.Style.ThemeTranslucentNoTitleBarFullscreen);
            // The list's IsEnabled becomes the form's active flag, so a disabled list shows every
            // column as read-only text. HideDetailView is passed as the back action.
            view.Bind(row, Model, HideDetailView, Model.IsEnabled);
            view.Clickable = true;
            view.Click += DetailView_Click;
            
            var paddingInPx = ViewEx.DpToPx(this, 12f);

            view.SetPadding(paddingInPx, paddingInPx, paddingInPx, 0);

            var windowManager = (IWindowManager)Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

            Point size = new Point();

            windowManager.DefaultDisplay.GetSize(size);

            // The panel takes 85 percent of the display width, capped at 900 pixels. A 1080-pixel
            // display gives 918, which is cut to 900, while 720 gives 612. The full display height
            // becomes the scroller's minimum height.
            double width = ((double)size.X) * 0.85;
            double height = size.Y;

            if (width > 900)
            {
                width = 900;
            }

            var windowAttributes = dialog.Window.Attributes;
            // Assigning Flags replaces any flags already set with DimBehind alone. DimAmount 0.6
            // darkens whatever lies behind the dialog.
            windowAttributes.Flags = WindowManagerFlags.DimBehind;
            windowAttributes.DimAmount = 0.6f;

            dialog.Window.Attributes = windowAttributes;

            var layoutParams = new RelativeLayout.LayoutParams((int)width, RelativeLayout.LayoutParams.MatchParent);

            scroller.SetMinimumHeight((int)height);

            layoutParams.AddRule(LayoutRules.AlignParentRight);

            scroller.AddView(view);
            container.AddView(scroller, layoutParams);
            // footerConatainer is a transparent 150-pixel bar at the bottom right, as wide as the
            // panel. footer is a 140-pixel coloured bar aligned to the bottom inside it, and the
            // 10-pixel header is aligned to its top, so the header forms a stripe directly above
            // the footer. Tapping the footer closes the panel.
            footerConatainer = AddFooter(width, container, 150, Color.Transparent);
            footer = AddFooter(width, footerConatainer, 140, Color.ParseColor("#15A9E1"));
            footer.Click += (sender, args) => HideDetailView();
            AddHeader(width, footerConatainer, 10, Color.ParseColor("#556092"));

            dialog.AddContentView(container, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            dialog.Show();
            detailDialog = dialog;
            detailView = view;
            detailWrapper = scroller;
            
            inAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_in_from_right);
            view.StartAnimation(inAnimation);
            footer.StartAnimation(inAnimation);
            footerConatainer.StartAnimation(inAnimation);
            detailWrapper.StartAnimation(inAnimation);
        }

        /// <summary>
        /// Builds a bar of the given pixel height and panel width, pinned to the bottom right of
        /// container, with a 110-pixel left-arrow image centred in it. It adds the bar to container
        /// and returns it.
        /// </summary>
        private RelativeLayout AddFooter(double width, RelativeLayout container, int height, Color color)
        {
            var footerBackgroudView = new RelativeLayout(Context);
            var layoutParameters = new RelativeLayout.LayoutParams((int)width, height);
            layoutParameters.AddRule(LayoutRules.AlignBottom);
            footerBackgroudView.SetBackgroundColor(color);
            footerBackgroudView.LayoutParameters = layoutParameters;
            footerBackgroudView.SetGravity(GravityFlags.Bottom);

            layoutParameters.AddRule(LayoutRules.AlignParentRight);
            layoutParameters.AddRule(LayoutRules.AlignParentBottom);

            var img = new ImageView(Context);
            img.SetPadding(0, 0, 0, 20);

            var imageParameters = new RelativeLayout.LayoutParams(110, 110);
            imageParameters.AddRule(LayoutRules.CenterInParent);
            img.SetImageResource(Resource.Drawable.ic_left_arrow);

            footerBackgroudView.AddView(img, imageParameters);

            container.AddView(footerBackgroudView, layoutParameters);

            return footerBackgroudView;
        }

        /// <summary>
        /// Builds a bar of the given height and panel width, pinned to the top right of container,
        /// and adds it.
        /// </summary>
        private void AddHeader(double width, RelativeLayout container, int height, Color color)
        {
            var footerBackgroudView = new RelativeLayout(Context);
            var layoutParameters = new RelativeLayout.LayoutParams((int)width, height);
            layoutParameters.AddRule(LayoutRules.AlignParentTop);
            layoutParameters.AddRule(LayoutRules.AlignTop);
            footerBackgroudView.SetBackgroundColor(color);
            footerBackgroudView.LayoutParameters = layoutParameters;
            footerBackgroudView.SetGravity(GravityFlags.Top);

            layoutParameters.AddRule(LayoutRules.AlignParentRight);
            layoutParameters.AddRule(LayoutRules.AlignParentTop);
            layoutParameters.AddRule(LayoutRules.AlignTop);
            layoutParameters.AddRule(LayoutRules.Above);

            container.AddView(footerBackgroudView, layoutParameters);
        }

        private void DetailView_Click(object sender, EventArgs e)
        {
            var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(WindowToken, 0);
        }

        private void DetailDialogContainer_Click(object sender, EventArgs e)
        {
            HideDetailView();
        }

        private void HideDetailView()
        {
            Model.SelectedRow.IsSelected = false;

            // Each null check returns early, as happens after a panel has already closed, so no
            // animation or disposal runs.
            if (detailDialog == null)
            {
                return;
            }

            if (footer == null)
            {
                return;
            }

            if (footerConatainer == null)
            {
                return;
            }

            if (detailWrapper == null)
            {
                return;
            }

            outAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_out_to_right);
            detailView.StartAnimation(outAnimation);
            detailWrapper.StartAnimation(outAnimation);
            footer.StartAnimation(outAnimation);
            footerConatainer.StartAnimation(outAnimation);

            // Dismissal and disposal wait for the slide-out to finish so the animation stays
            // visible. Clearing the fields afterwards lets the checks above stop a second close.
            outAnimation.AnimationEnd += (s, e) =>
            {
                detailDialog.Dismiss();
                detailDialog.Dispose();
                footer.Dispose();
                footerConatainer.Dispose();
                detailDialog = null;
                detailView = null;
                detailWrapper = null;
                footer = null;
                footerConatainer = null;
            };
        }
    }
}
