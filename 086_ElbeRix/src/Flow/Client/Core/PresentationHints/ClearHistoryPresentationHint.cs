/*
 * Empty presentation hint whose type alone carries its meaning to presenters.
 */
using Cirrious.MvvmCross.ViewModels;

namespace ElbeRix.Flow.Client.Core.PresentationHints
{
    public class ClearHistoryPresentationHint : MvxPresentationHint
    {
    }
}
