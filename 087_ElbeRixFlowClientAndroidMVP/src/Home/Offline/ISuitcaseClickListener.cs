/*
 * Internal callbacks for clicking one suitcase, or the download-all action, which receives the
 * whole suitcase list.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline
{
    internal interface ISuitcaseClickListener
    {
        void OnSuitcaseClicked(Suitcase suitcase);
        void OnDownloadAllClicked(IReadOnlyList<Suitcase> suitcases);
    }
}
