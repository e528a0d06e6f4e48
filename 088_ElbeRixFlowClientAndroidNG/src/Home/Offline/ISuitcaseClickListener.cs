/*
 * Internal suitcase callbacks: one for a single clicked suitcase, and one that takes a read-only
 * list of suitcases for downloading all of them.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Home.Offline;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    internal interface ISuitcaseClickListener
    {
        void OnSuitcaseClicked(Suitcase suitcase);
        void OnDownloadAllClicked(IReadOnlyList<Suitcase> suitcases);
    }
}
