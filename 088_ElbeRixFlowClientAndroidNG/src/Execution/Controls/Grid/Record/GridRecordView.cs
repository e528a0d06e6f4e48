/*
 * Renders one grid record as a Material card whose presenter is supplied through Inject, which
 * also starts the presenter's initialize command. Initialize configures the card: whether it can
 * be checked, a color bar, one entry per field through GridRecordFieldsAdapter, and the click
 * listeners. Taps and long presses end in CardEdit or CardCheck, and both forward to presenter
 * commands.
 */
using Android.Content;
using Android.Util;
using Google.Android.Material.Card;
using System.Collections.Generic;

using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Record;

internal class GridRecordView : ControlBase, IGridRecordView
{
	/// <summary>
	/// Assigned only in Inject, so the card handlers and ControlPresenter rely on Inject having run
	/// first.
	/// </summary>
	private IGridRecordPresenter _presenter;

	public GridRecordView(
		Context context, IAttributeSet attrs)
		: base(context, attrs)
	{
	}

	protected override IControlPresenter ControlPresenter => _presenter;

	public void Initialize(
		IMaybe<ColorCode> rowColor,
		IReadOnlyList<(string text, string foregroundColorLabel, IMaybe<ColorCode> backgroundColor)> fields, bool isSelectable, bool isSelected, bool isEditable)
	{
		var cardView = this.MaterialCardView(Resource.Id.grid_record_card);

		cardView.Checkable = isSelectable;
		cardView.LongClickable = isSelectable;
		// Check state and elevation are set only for selectable cards: 4 dp when selected, 2 dp
		// otherwise.
		if (isSelectable)
		{
			cardView.Checked = isSelected;
			cardView.Elevation = isSelected ? this.DpToPx(4) : this.DpToPx(2);
		}

		// Without a row color the bar falls back to white.
		this.GetView<global::Android.Views.View>(Resource.Id.grid_record_card_color_bar).SetBackgroundColor(rowColor.Select(x => x).Otherwise(ColorCode.White).ToAndroidColor());
		this.LinearLayout(Resource.Id.grid_record_card_fields).TakeContentsFrom(new GridRecordFieldsAdapter(fields, global::Android.Views.LayoutInflater.From(Context)));

		// Editable cards open the row on tap and toggle selection on long press. Non-editable
		// cards toggle on tap, and get no listener unless selectable.
		if (isEditable)
		{
			if (isSelectable)
			{
				cardView.SetOnLongClickListener(
				   new ActionItemLongSelectedListener(
					   CardCheck));
			}

			cardView.SetOnClickListener(
				new ActionClickListener(
					CardEdit));
		}
		else
		{
			if (isSelectable)
			{
				cardView.SetOnClickListener(
				   new ActionClickListener(
					   CardCheck));
			}
		}
	}

	public void UpdateSelectedness(bool isSelected)
	{
		var cardView = this.MaterialCardView(Resource.Id.grid_record_card);
		cardView.Checked = isSelected;
	}

	private void CardEdit()
	{
		_presenter.OnOpenRow.Run();
	}

	private void CardCheck()
	{
		var cardView = this.MaterialCardView(Resource.Id.grid_record_card);
		// The state is flipped first so the new value picks the command; an unchecked card becomes
		// checked, starts OnSelectRow and rises to 4 dp.
		cardView.Checked = !cardView.Checked;

		if (cardView.Checked)
		{
			_presenter.OnSelectRow.Start();
		}
		else
		{
			_presenter.OnDeselectRow.Start();
		}

		cardView.Elevation = cardView.Checked ? this.DpToPx(4) : this.DpToPx(2);
	}

	public void Inject(IGridRecordPresenter presenter)
	{
		_presenter = presenter;
		// The presenter is stored before OnInitialize starts, so ControlPresenter already returns
		// it.
		_presenter.OnInitialize.Start();
	}
}
