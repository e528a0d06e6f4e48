/*
 * Renders one grid record as a Material card with a row-colour strip, a list of caption/text
 * fields and tap handling for opening or selecting the row. The card's Checked flag is the view's
 * own copy of the selection state. CardCheck flips it and reports the change to the presenter,
 * while UpdateSelectedness lets the presenter set it directly. Inject must run before any tap,
 * because both click handlers go through _presenter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Java.Lang;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using IDeferred = ElbeRix.Flow.Client.Presenter.Shared.IDeferred;
using ElbeRix.Flow.Client.Presenter.Shared;
using Android.App;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using DialogInterface = Android.Content.IDialogInterface;
using Debug = System.Diagnostics.Debug;
using Log = Android.Util.Log;
using SearchView = Android.Widget.SearchView;
using Activity = Android.App.Activity;


namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Record
{
    internal class GridRecordView : ControlBase, IGridRecordView
    {
        private IGridRecordPresenter _presenter;

        public GridRecordView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override IControlPresenter ControlPresenter => _presenter;

        public void Initialize(IMaybe<ColorCode> rowColor, IReadOnlyList<(string Caption, string Text, IMaybe<ColorCode> TextColor)> fields, bool isSelectable, bool isSelected, bool isEditable)
        {
            MaterialCardView card = this.MaterialCardView(Resource.Id.gridRecordFieldsCard);
            card.Checkable = isSelectable;
            card.LongClickable = isSelectable;
            if (isSelectable)
            {
                card.Checked = isSelected;
                // Selected cards sit higher (4dp against 2dp), so selection is visible even apart
                // from the checked styling.
                card.Elevation = isSelected ? this.DpToPx(4f) : this.DpToPx(2f);
            }

            View colorPanel = this.View(Resource.Id.gridRecordCellRowColor);
            // A record with no row colour gets a white strip.
            colorPanel.SetBackgroundColor(rowColor.Select(x => x).Otherwise(ColorCode.White).ToAndroidColor());

            var fieldsView = this.LinearLayout(Resource.Id.gridRecordFieldsView);
               // Each tuple becomes one field row through the adapter; its optional TextColor
               // travels with it.
               fieldsView.TakeContentsFrom(new GridRecordFieldsAdapter(fields, LayoutInflater.From(Context)));

            // Editable: tap opens the row and long-press toggles selection only if selectable. Not
            // editable: tap toggles selection if selectable, else no listener is set.
            if (isEditable)
                {
                    if (isSelectable)
                        card.SetOnLongClickListener(new ActionItemLongSelectedListener(CardCheck));
                    card.SetOnClickListener(new ActionClickListener(CardEdit));
                }
                else
                if (isSelectable)
                {
                    card.SetOnClickListener(new ActionClickListener(CardCheck));
                }
        }

        /// <summary>
        /// Only Checked changes here; elevation keeps whatever value it last had.
        /// </summary>
        public void UpdateSelectedness(bool isSelected) => this.MaterialCardView(Resource.Id.gridRecordFieldsCard).Checked = isSelected;

        private void CardEdit() => _presenter.OnOpenRow.Run();

        private void CardCheck()
        {
            MaterialCardView card = this.MaterialCardView(Resource.Id.gridRecordFieldsCard);
            // The card is toggled first, so the presenter call below reflects the new state.
            card.Checked = !card.Checked;
            if (card.Checked)
                _presenter.OnSelectRow.Start();
            else
                _presenter.OnDeselectRow.Start();
            card.Elevation = card.Checked ? this.DpToPx(4f) : this.DpToPx(2f);

        }

        public void Inject(IGridRecordPresenter presenter)
        {
            _presenter = presenter;
            // Injection immediately starts the presenter's initialize action.
            _presenter.OnInitialize.Start();
        }
    }
}
