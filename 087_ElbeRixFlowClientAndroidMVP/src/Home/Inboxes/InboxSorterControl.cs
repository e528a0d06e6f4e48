/*
 * Drives a three-button inbox sort selector. Initialize sets the labels and click handlers. Each
 * click works out the next sort mode and hands it to SetInboxSortMode, which updates every
 * button's state, stores the mode and notifies the callback. View lookups go through the disposal
 * bag that Initialize creates.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.ViewHelpers;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;

public class InboxSorterControl : LinearLayout, IViewFinder
{
    public InboxSorterControl(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected InboxSorterControl(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    private ViewDisposalBag _bag;

    private InboxSortMode _inboxSortMode;
    private Action _inboxSortingChanged;
    public void Initialize(IInboxStrings strings, InboxSortMode sortMode, Action inboxSortingChanged)
    {
        _inboxSortMode = sortMode;
        _bag = new ViewDisposalBag(this);

        DateButton.Text = strings.DateText;
        ImportantButton.Text = strings.PrioText;
        StarredButton.Text = strings.FavsText;

        DateButton.SetOnClickListener(new ActionClickListener(DateButtonClicked));
        // Clicking the active priority button returns to None. Clicking it from any other mode
        // switches to PrioDownTop, replacing a date or starred mode.
        ImportantButton.SetOnClickListener(new ActionClickListener(() =>
            SetInboxSortMode(_inboxSortMode == InboxSortMode.PrioDownTop ? InboxSortMode.None : InboxSortMode.PrioDownTop)));
        StarredButton.SetOnClickListener(new ActionClickListener(() =>
            SetInboxSortMode(_inboxSortMode == InboxSortMode.StarredFirst ? InboxSortMode.None : InboxSortMode.StarredFirst)));

        // This call runs before the callback is stored. On a first Initialize, applying the
        // starting mode therefore notifies no one.
        SetInboxSortMode(sortMode);
        _inboxSortingChanged = inboxSortingChanged;
    }

    private void DateButtonClicked()
    {
        var newInboxSortMode = InboxSortMode.None;
        // Date clicks cycle through modes: DateTopDown becomes DateDownTop, DateDownTop becomes
        // None, and any other mode becomes DateTopDown.
        if (_inboxSortMode == InboxSortMode.DateTopDown)
            newInboxSortMode = InboxSortMode.DateDownTop;
        else if (_inboxSortMode != InboxSortMode.DateDownTop)
            newInboxSortMode = InboxSortMode.DateTopDown;
        SetInboxSortMode(newInboxSortMode);
    }

    private void SetInboxSortMode(InboxSortMode sortMode)
    {
        // The date button uses two state slots, 0 for DateDownTop and 1 for DateTopDown. Every
        // button receives false unless its mode is the one being set.
        DateButton.SetState(sortMode == InboxSortMode.DateDownTop, 0);
        DateButton.SetState(sortMode == InboxSortMode.DateTopDown, 1);
        StarredButton.SetState(sortMode == InboxSortMode.StarredFirst, 0);
        ImportantButton.SetState(sortMode == InboxSortMode.PrioDownTop, 0);

        _inboxSortMode = sortMode;
        _inboxSortingChanged?.Invoke();
    }

    public InboxSortMode GetCurrentSortMode() => _inboxSortMode;

    /// <summary>
    /// These buttons are looked up again on each access rather than cached.
    /// </summary>
    private StateToggleButton DateButton => (StateToggleButton)this.MaterialButton(Resource.Id.inboxDateButton);
    private StateToggleButton ImportantButton => (StateToggleButton)this.MaterialButton(Resource.Id.inboxImportantButton);
    private StateToggleButton StarredButton => (StateToggleButton)this.MaterialButton(Resource.Id.inboxStarredButton);

    public TView View<TView>(int id) where TView : global::Android.Views.View => _bag.View<TView>(id);

    internal void DisposeBag()
    {
        // If Initialize never ran, the bag is null and nothing is disposed.
        _bag?.Dispose();
    }
}
