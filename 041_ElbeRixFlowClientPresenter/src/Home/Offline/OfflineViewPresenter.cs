/*
 * Presents the offline overview: an overall data status, the suitcase list and the queue groups.
 * The constructor subscribes to suitcase progress and queue status updates and wires the view's
 * commands to private handlers. Initialize asks the mutator to refresh the queue before the view
 * data is gathered. Selecting a known queue group creates an OfflineQueueViewPresenter that shares
 * this presenter's querist, mutator, status reader and runner, and hands it to the view together
 * with the transaction strings.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class OfflineViewPresenter : PagePresenter<IOfflineView>, IOfflineViewPresenter
    {
        private readonly IOfflineViewQuerist _querist;
        private readonly IOfflineViewMutator _mutator;
        private readonly ISuitcaseStatusManager _suitcaseStatusManager;
        private readonly IQueueStatusReader _queueStatusReader;
        private readonly IDateTimeStrings _dateTimeStrings;
        private readonly IUIThreadRunner _runner;
        private readonly ITransactionStrings _transactionStrings;

        public OfflineViewPresenter(IOfflineViewQuerist querist, 
            IOfflineViewMutator mutator,
            ISuitcaseStatusManager suitcaseStatusManager,
            IQueueStatusReader queueStatusReader,
            IDateTimeStrings dateTimeStrings,
            IUIThreadRunner runner,
            ITransactionStrings transactionStrings)
        {
            _querist = querist;
            _mutator = mutator;
            _suitcaseStatusManager = suitcaseStatusManager;
            _queueStatusReader = queueStatusReader;
            _dateTimeStrings = dateTimeStrings;
            _runner = runner;
            _transactionStrings = transactionStrings;

            // Updates from these two sources rebuild a single suitcase or queue group entry
            // instead of reinitializing the whole view.
            suitcaseStatusManager.Subscribe(ReceiveSuitcaseStatusUpdate);
            queueStatusReader.Subscribe(ReceiveQueueStatusUpdate);

            OnInitialize = new ActionStartableCommand(Initialize);
            OnStartDownloadingSuitcase = new ActionStartableCommand<Suitcase>(StartDownloadingSuitcase);
            OnQueueGroupSelected = new ActionStartableCommand<string>(QueueGroupSelected);
            OnRequestRefreshGroup = new ActionStartableCommand<string>(RefreshGroup);
            OnStartDownloadingSuitcases = new ActionStartableCommand<IEnumerable<Suitcase>>(StartDownloadingSuitcases);
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand<Suitcase> OnStartDownloadingSuitcase { get; }
        public IStartableCommand<string> OnQueueGroupSelected { get; }
        public IStartableCommand<string> OnRequestRefreshGroup { get; }
        public IStartableCommand<IEnumerable<Suitcase>> OnStartDownloadingSuitcases { get; }

        private void Initialize()
        {
            // RefreshQueue is called first; the data status, suitcases and queue groups are then
            // gathered inside the callback posted to the view.
            _mutator.RefreshQueue();
            View.Post(view =>
                view.Initialize(CalculateDataStatus(), GetSuitcases(), GetQueueGroups()));
        }

        private void StartDownloadingSuitcase(Suitcase suitcase)
        {
            _suitcaseStatusManager.ReportDownloadStarted(suitcase.Id);
            View.Post(view => view.UpdateSuitcase(suitcase));
        }

        private void StartDownloadingSuitcases(IEnumerable<Suitcase> suitcases)
        {
            // ToList enumerates the incoming sequence once, before any download is reported.
            foreach (var suitcase in suitcases.ToList())
            {
                StartDownloadingSuitcase(suitcase);
            }
        }

        private void QueueGroupSelected(string groupId)
        {
            // An id that matches no queue group index is ignored, so no queue view is opened for
            // it.
            if (_querist.IndexOfGroup(groupId).IsNone())
                return;

            var presenter = new OfflineQueueViewPresenter(_querist, _mutator, _dateTimeStrings, 
                groupId, _queueStatusReader, _runner);
            View.Post(v => v.InitializeQueueView(presenter, _transactionStrings));
        }

        private IReadOnlyList<QueueGroup> GetQueueGroups()
        {
            // Groups are read by index from 0 to NumberOfQueueGroups minus one and then reversed;
            // with three groups, the view receives the groups at indexes 2, 1, 0.
            var groups = Enumerable.Range(0, _querist.NumberOfQueueGroups()).
                        Select(i => CreateQueueGroup(_querist.IdOfQueueGroup(i))).ToList();
            groups.Reverse();
            return groups;
        }

        private QueueGroup CreateQueueGroup(string id)
        {
            return new QueueGroup(_querist, id, _queueStatusReader, _dateTimeStrings);
        }

        private IReadOnlyList<Suitcase> GetSuitcases()
        {
            return _querist.SuitcaseIds().
                Select(id => new Suitcase(_querist, id, _suitcaseStatusManager)).ToList();
        }

        private OfflineDataStatus CalculateDataStatus()
        {
            var suitcases = GetSuitcases();
            // Any suitcase not in the Downloaded state means attention is needed; with no
            // suitcases the result is Ok.
            var needsAttention = suitcases.Any(s => s.Status() != SuitcaseStatus.Downloaded);
            
            return needsAttention ? OfflineDataStatus.RequiresAttention : OfflineDataStatus.Ok;
        }

        private void ReceiveQueueStatusUpdate(QueueStatusUpdateMessage message)
        {
            // The group update goes through the UI thread runner before it is posted, whereas
            // suitcase updates are posted directly.
            _runner.Run(() => UpdateQueueGroup(message.GroupId));
        }

        private void RefreshGroup(string groupId)
        {
            _runner.Run(() => UpdateQueueGroup(groupId));
        }

        private void UpdateQueueGroup(string id)
        {
            // A new QueueGroup is built for each update; it reads its name, counts and status from
            // the querist and status reader when the view calls it.
            View.Post(view => view.UpdateQueueGroup(CreateQueueGroup(id)));
        }

        private void ReceiveSuitcaseStatusUpdate(SuitcaseProgressUpdateMessage message)
        {
            View.Post(view => view.UpdateSuitcase(new Suitcase(_querist, 
                message.SuitcaseId, _suitcaseStatusManager)));
        }
    }
}
