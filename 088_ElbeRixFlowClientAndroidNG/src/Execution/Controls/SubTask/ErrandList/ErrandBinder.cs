/*
 * Fills one errand card from an Errand: title text, a completion icon, a remove button and a row
 * of chips, one per blurb. Completed errands get a flat, tinted, disabled card with no click
 * handler, while open ones get a raised white card that runs the open callback. Both the errand
 * list adapter and the inline errand view call Bind, each supplying its own open and remove
 * actions.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.Card;
using Google.Android.Material.Chip;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList;

internal static class ErrandBinder
{
    public static void Bind(Errand errand, IViewFinder view, Action openErrand, Action removeErrand)
    {
        var card = view.MaterialCardView(2131231008);
        var title = view.TextView(2131231014);
        var doneIcon = view.ImageView(2131231009);
        var blurbsLayout = view.ViewGroup(2131231007);
        var contentLayout = view.LinearLayout(2131231010);
        
        title.Text = errand.Title();
        doneIcon.Visibility = errand.IsCompleted() ? ViewStates.Visible : ViewStates.Gone;
        {
            var remove = (View)view.ImageButton(2131231013);
            // The remove handler is attached on every bind, but the button only shows when the
            // errand is removable.
            remove.SetOnClickListener(new ActionClickListener(removeErrand));
            remove.Visibility = errand.IsRemovable() ? ViewStates.Visible : ViewStates.Gone;
        }


        if (errand.IsCompleted())
        {
            card.CardElevation = 0;
            contentLayout.SetBackgroundColor(new Color(ContextCompat.GetColor(card.Context, 2131034906)));
            // A recycled card may still hold the open handler from an earlier bind, so the
            // listener is cleared as well as the card being disabled.
            card.SetOnClickListener(null!);
            card.Enabled = false;
        }
        else
        {
            // Converts 2 dp to pixels, restoring the raised look that a completed bind sets to
            // zero.
            card.CardElevation = card.DpToPx(2);
            contentLayout.SetBackgroundColor(Color.White);
            card.SetOnClickListener(new ActionClickListener(openErrand));
            card.Enabled = true; 
        }
        
        BindBlurbs(LayoutInflater.FromContext(blurbsLayout.Context), blurbsLayout, errand);
    }

    private static void BindBlurbs(LayoutInflater inflater, ViewGroup blurbsLayout, Errand errand)
    {
        // Reuses existing chip rows. Extras are removed from the front, so 5 children and 3 blurbs
        // take two removals.
        while (errand.NumberOfBlurbs() < blurbsLayout.ChildCount)
        {
            blurbsLayout.RemoveViewAt(0);
        }
            
        while (errand.NumberOfBlurbs() > blurbsLayout.ChildCount)
        {
            // Inflated with no parent, then added, until the child count matches the blurb count.
            blurbsLayout.AddView(inflater.Inflate(2131427412, null));
        }

        blurbsLayout.Visibility = blurbsLayout.ChildCount == 0 ? ViewStates.Gone : ViewStates.Visible;

        var i = 0;
        // Child i pairs with the i-th blurb because the counts were matched just above.
        foreach (var (title, value) in errand.Blurbs())
        {
            using var blurb = blurbsLayout.GetChildAt(i);
            using var chip = blurb.FindViewById<Chip>(2131231006);
            
            // An empty or null title shows the value alone, so ("Due", "Friday") becomes "Due:
            // Friday" and ("", "Friday") becomes "Friday".
            chip.Text = string.IsNullOrEmpty(title) ? value : title + ": " + value;
            
            i++;
        }
    }
}
