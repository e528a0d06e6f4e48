/*
 * Shows one row of an image selection grid: a left item that is always present and an optional
 * right item, each with an image, a title and a selection highlight. Initialize fills both halves,
 * loads images through Glide with this view as the request listener, and wires clicks that toggle
 * each item's selected flag. The Glide callbacks pick the scale type once an image arrives, or
 * show a broken-image placeholder when loading fails. UpdateLeftItemSelectness and
 * UpdateRightItemSelectness redraw only the title and highlight, not the image.
 */
using System;
using System.Linq;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Row;

public class ImageSelectionRowView(
    Context context,
    IAttributeSet attrs) : ControlBase(
        context,
        attrs),
    IImageSelectionRowView,
    IRequestListener
{
    /// <summary>
    /// Set by Inject; ControlBase reaches it through ControlPresenter.
    /// </summary>
    private IImageSelectionRowPresenter? _presenter;

    protected override IControlPresenter? ControlPresenter => _presenter;

    /// <summary>
    /// Precondition: the layout must already be inflated, because each layout property looks its
    /// child view up by id on every access.
    /// </summary>
    public void Initialize(ImageItem leftItem,
        IMaybe<ImageItem> rightItem)
    {
        LeftLayout.SetOnClickListener(new ActionClickListener(() =>
        {
            LeftClick(leftItem);
        }));

        LoadImage(leftItem, LeftImageView);
        SetText(leftItem, LeftTextView);
        IndicateSelectness(LeftLayout, leftItem.IsSelected());

        // Invisible, not Gone, so the missing right item still takes up its space in the row.
        RightLayout.Visibility = rightItem
            .Select(_ => ViewStates.Visible)
            .Otherwise(ViewStates.Invisible);

        rightItem.IfSome(img =>
        {
            LoadImage(img, RightImageView);
            SetText(img, RightTextView);
            IndicateSelectness(RightLayout, img.IsSelected());
            RightLayout.SetOnClickListener(new ActionClickListener(() =>
            {
                RightClick(img);
            }));
        });

        // A row with only a left item gets no bottom margin.
        if (rightItem.IsNone())
        {
            ((MarginLayoutParams)RowLayout.LayoutParameters!).BottomMargin = 0;
        }
    }

    public void Inject(IImageSelectionRowPresenter presenter)
    {
        _presenter = presenter;
        // The presenter's initialize step starts only after it has been stored, so
        // ControlPresenter is already set when that step runs.
        _presenter.OnInitialize.Start();
    }

    private LinearLayout LeftLayout => this.LinearLayout(Resource.Id.imageItemLeft);
    private ImageView LeftImageView => this.ImageView(Resource.Id.imageItemLeftImageView);
    private TextView LeftTextView => this.TextView(Resource.Id.imageItemLeftTextView);
    private LinearLayout RightLayout => this.LinearLayout(Resource.Id.imageItemRight);
    private ImageView RightImageView => this.ImageView(Resource.Id.imageItemRightImageView);
    private TextView RightTextView => this.TextView(Resource.Id.imageItemRightTextView);
    private ViewGroup RowLayout => this.ViewGroup(Resource.Id.imageRow);

    /// <summary>
    /// Only flips the item's flag; the title and highlight change through the Update methods, not
    /// here.
    /// </summary>
    private void LeftClick(ImageItem item)
    {
        item.SetSelected(!item.IsSelected());
    }

    private void RightClick(ImageItem item)
    {
        item.SetSelected(!item.IsSelected());
    }

    private void SetText(ImageItem item,
        TextView textView)
    {
        // A selected item titled "A" shows "✓ A" in the secondary colour; an unselected one shows
        // "A" in dark gray.
        textView.Text = item.IsSelected() ? $"✓ {item.Title()}" : item.Title();
        textView.SetTextColor(item.IsSelected()
            ? new Color(ContextCompat.GetColor(textView.Context, Resource.Color.secondary))
            : new Color(ContextCompat.GetColor(textView.Context, Resource.Color.darkGray)));
    }

    private void SetScaleType(ImageView? view,
        int width,
        int height)
    {
        // Posts to the main looper so the scale type is changed on the UI thread.
        using var handler = new Handler(Looper.MainLooper!);
        // Landscape images (width greater than height, e.g. 400x300) use FitEnd; square or
        // portrait ones (e.g. 300x300) use FitCenter.
        handler.Post(() => view?.SetScaleType(width > height ? ImageView.ScaleType.FitEnd : ImageView.ScaleType.FitCenter));
    }

    private void LoadImage(ImageItem item,
        ImageView view)
    {
        // Caches both source and transformed data on disk, and downsamples so the whole image fits
        // inside the view.
        Glide.With(this)
            .Load(item.Url())
            .SetDiskCacheStrategy(DiskCacheStrategy.All)
            .Listener(this)
            .Downsample(DownsampleStrategy.CenterInside)
            .Into(view);
    }

    /// <summary>
    /// Only handles targets that wrap an AppCompatImageView; returning true there stops Glide's own
    /// failure handling, while any other target returns false and is left to Glide.
    /// </summary>
    public bool OnLoadFailed(
        GlideException? p0,
        Java.Lang.Object? p1,
        ITarget? p2,
        bool p3)
    {
        if (p2 is DrawableImageViewTarget imageView && imageView.View is AppCompatImageView appCompatImageView)
        {
            // 48 dp of top and bottom padding shrinks the placeholder icon inside the image area;
            // left and right padding come from this row view.
            var smallPadding = appCompatImageView.DpToPx(48);
            appCompatImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.broken_image));
            appCompatImageView.SetPadding(PaddingLeft, smallPadding, PaddingRight, smallPadding);
            appCompatImageView.SetColorFilter(Color.DimGray, PorterDuff.Mode.SrcIn);
            return true;
        }

        return false;
    }

    public bool OnResourceReady(
        Java.Lang.Object? p0,
        Java.Lang.Object? p1,
        ITarget? p2,
        Bumptech.Glide.Load.DataSource? p3,
        bool p4)
    {
        // Only bitmap drawables have their size checked; other resource types keep the current
        // scale type.
        if (p0 is BitmapDrawable bitmapDrawable)
        {
            if (p2 is DrawableImageViewTarget imageView)
            {
                SetScaleType(imageView.View as AppCompatImageView, bitmapDrawable.IntrinsicWidth, bitmapDrawable.IntrinsicHeight);
            }
        }

        // Returning false lets Glide still put the image into the view.
        return false;
    }

    /// <summary>
    /// Needs a foreground that is a LayerDrawable containing a layer with id drawable_item,
    /// otherwise the cast result is null and this throws.
    /// </summary>
    private void IndicateSelectness(LinearLayout view, bool selected)
    {
#pragma warning disable CA1416
        // View.Foreground exists only from API 23, so older devices show no highlight at all.
        if (!OperatingSystem.IsAndroidVersionAtLeast(23))
        {
            return;
        }
        
        (view.Foreground as LayerDrawable)!.FindDrawableByLayerId(Resource.Id.drawable_item).SetTint(selected
               ? Color.Argb(150, 144, 183, 245)
               : Color.Transparent);
#pragma warning restore CA1416
    }
    

    /// <summary>
    /// Leaves the image untouched and redraws only the title text, colour and highlight.
    /// </summary>
    public void UpdateLeftItemSelectness(ImageItem item)
    {
        SetText(item, LeftTextView);
        IndicateSelectness(LeftLayout, item.IsSelected());
    }

    public void UpdateRightItemSelectness(ImageItem item)
    {
        SetText(item, RightTextView);
        IndicateSelectness(RightLayout, item.IsSelected());
    }
}
