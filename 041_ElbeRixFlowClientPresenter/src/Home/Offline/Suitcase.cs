/*
 * Presents one suitcase by id, combining stored data from the querist with download state from the
 * status reader. A recorded download error overrides the stored status as DownloadFailed. The
 * description text and its colour both follow from that: downloading shows the downloading text, a
 * failure shows the could-not-download text in its own colour, and otherwise the text is the
 * download date, if any, relative to a reference time.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Globalization;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class Suitcase
    {
        private static readonly ColorCode TextColorForFailedDownload = new ColorCode(208, 81, 70);
        private static readonly ColorCode TextColorForOtherCases = new ColorCode(179, 179, 179);
        private readonly IOfflineViewQuerist _querist;
        private readonly ISuitcaseStatusReader _statusReader;

        public Suitcase(IOfflineViewQuerist querist, Guid id, ISuitcaseStatusReader statusReader)
        {
            Id = id;
            _querist = querist;
            _statusReader = statusReader;
        }

        public Guid Id { get; }

        public string Title() => _querist.TitleOfSuitcase(Id);

        public string Icon() => _querist.IconOfSuitcase(Id);

        public SuitcaseStatus Status()
        {
            if (_statusReader.GetError(Id).IsSome()) return SuitcaseStatus.DownloadFailed;
            return _querist.StatusOfSuitcase(Id);
        }

        public IMaybe<string> Error() => _statusReader.GetError(Id);

        public bool IsDownloading() => _statusReader.IsDownloading(Id);

        private IMaybe<DateTime> DownloadDate() => _querist.DownloadDateOfSuitcase(Id);

        public IMaybe<string> GetDescriptionText(DateTime referenceTime, IOfflineViewStrings offlineViewStrings, Shared.IDateTimeStrings dateTimeStrings, CultureInfo culture)
        {
            // Downloading is checked before failure, so a suitcase reported as downloading shows
            // that text even if the reader also holds an error for it.
            if (IsDownloading()) return Actually.Yes(offlineViewStrings.Downloading);
            if (Status() == SuitcaseStatus.DownloadFailed) return offlineViewStrings.CouldNotDownload.ToSome();
            // With no download date the result is empty.
            return DownloadDate().Select(date => date.ToRelativeDayAndTimeString(referenceTime, dateTimeStrings, culture));
        }

        public ColorCode GetDescriptionTextColor()
        {
            if (Status() == SuitcaseStatus.DownloadFailed) return TextColorForFailedDownload;
            return TextColorForOtherCases;
        }
    }
}
