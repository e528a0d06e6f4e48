/*
 * Shows a fixed list of errands in a RecyclerView, binding each row through ErrandBinder. Every
 * row uses one layout and a holder built from the item view.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList;

internal class ErrandListAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
{
    private readonly IDialogViewer _dialogViewer;
    private readonly IReadOnlyList<Errand> _errands;
    private readonly Action<Errand> _openErrand;
    private readonly Action<IDialogViewer, Errand> _removeErrand;

    public ErrandListAdapter(IDialogViewer dialogViewer, IReadOnlyList<Errand> errands, Action<Errand> openErrand, Action<IDialogViewer, Errand> removeErrand)
    {
        _dialogViewer = dialogViewer;
        _errands = errands;
        _openErrand = openErrand;
        _removeErrand = removeErrand;
    }

    public override int ItemCount => _errands.Count;
    /// <summary>
    /// The callbacks index the list when tapped, not at bind time. Each gets the errand at that
    /// position then, and remove also receives the dialog viewer.
    /// </summary>
    public override  void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) => ErrandBinder.Bind(_errands[position], viewHolder, () => _openErrand(_errands[position]), () => _removeErrand(_dialogViewer, _errands[position]));

    /// <summary>
    /// The resource id is ignored because every row uses the same holder type.
    /// </summary>
    public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);
    public override int ResourceIdForPosition(int position) =>  2131427457;
}
