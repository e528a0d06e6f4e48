/*
 * Shows three toggle buttons that pick one inbox sort mode: date (ascending, descending or off),
 * important or starred. Initialize must run first, since it labels the buttons, wires their clicks
 * and creates the disposal bag that view lookups use. Each click computes a new mode and hands it
 * to SetInboxSortMode, which updates the button states, stores the mode and fires the change
 * callback.
 */
using ElbeRix.Flow.Client.Android.NG.ViewHelpers;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using NV = ElbeRix.Flow.Client.Android.NG.Resource;

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes;

public class InboxSorterControl : LinearLayout, IViewFinder
{
    private ViewDisposalBag? _bag;

    /// <summary>
    /// Each button is looked up again on every access rather than cached.
    /// </summary>
    private StateToggleButton DateButton => this.MaterialButton(NV.Id.btn_date);

    private StateToggleButton ImportantButton => this.MaterialButton(NV.Id.btn_important);

    private StateToggleButton StarredButton => this.MaterialButton(NV.Id.btn_starred);

    private InboxSortMode _inboxSortMode;
    /// <summary>
    /// Stays null until the end of Initialize, so SetInboxSortMode calls made before then notify
    /// nobody.
    /// </summary>
    private Action? _inboxSortingChanged;

    public InboxSorterControl(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    protected InboxSorterControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public void Initialize(IInboxStrings strings, InboxSortMode sortMode, Action inboxSortingChanged)
    {
        _inboxSortMode = sortMode;
        _bag = new ViewDisposalBag(this);
        DateButton.Text = strings.DateText;
        ImportantButton.Text = strings.PrioText;
        StarredButton.Text = strings.FavsText;

        DateButton.SetOnClickListener(new ActionClickListener(DateButtonClicked));
        // Clicking the active mode again turns sorting off (None); otherwise this mode replaces
        // whatever was active.
        ImportantButton.SetOnClickListener(new ActionClickListener(() =>
            SetInboxSortMode(_inboxSortMode == InboxSortMode.Important ? InboxSortMode.None : InboxSortMode.Important)));
        StarredButton.SetOnClickListener(new ActionClickListener(() =>
            SetInboxSortMode(_inboxSortMode == InboxSortMode.Starred ? InboxSortMode.None : InboxSortMode.Starred)));
        // Runs before the callback is stored, so applying the initial mode raises no change
        // notification.
        SetInboxSortMode(sortMode);
        _inboxSortingChanged = inboxSortingChanged;
    }

    private void DateButtonClicked()
    {
        var newSortMode = InboxSortMode.None;
        // Cycles Ascending to Descending to None and back to Ascending; any non-date mode also
        // switches to Ascending.
        if (_inboxSortMode == InboxSortMode.DateAscending)
        {
            newSortMode = InboxSortMode.DateDescending;
        }
        else if (_inboxSortMode != InboxSortMode.DateDescending)
        {
            newSortMode = InboxSortMode.DateAscending;
        }
        SetInboxSortMode(newSortMode);
    }

    private void SetInboxSortMode(InboxSortMode sortMode)
    {
        // The date button gets two state calls: one for descending and one, with argument 1, for
        // ascending.
        DateButton.SetState(sortMode == InboxSortMode.DateDescending);
        DateButton.SetState(sortMode == InboxSortMode.DateAscending, 1);
        StarredButton.SetState(sortMode == InboxSortMode.Starred);
        ImportantButton.SetState(sortMode == InboxSortMode.Important);
        _inboxSortMode = sortMode;

        _inboxSortingChanged?.Invoke();
    }

    public InboxSortMode GetCurrentSortMode()
    {
        return _inboxSortMode;
    }

    public TView? GetView<TView>(int id) where TView : global::Android.Views.View
    {
        // Throws a null reference error if called before Initialize, which is where _bag is
        // created.
        return _bag!.GetView<TView>(id);
    }

    internal void DisposeBag()
    {
        // Does nothing if Initialize never ran.
        _bag?.Dispose();
    }
}
