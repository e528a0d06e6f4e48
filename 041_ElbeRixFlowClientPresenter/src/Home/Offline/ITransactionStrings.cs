/*
 * Text shown when the offline queue is empty.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface ITransactionStrings : IStrings
{
    string NoTransactions { get; }

}
