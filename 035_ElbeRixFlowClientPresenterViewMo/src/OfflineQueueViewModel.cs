/*
 * Holds the offline queue list for a view and forwards user actions to the offline queue
 * presenter. The constructor enrols with the presenter and starts its initialization. The
 * presenter then drives the view through Initialize, UpdateItem and RemoveItem. The retry and
 * delete commands send the chosen QueueItem back to the presenter.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class OfflineQueueViewModel : ViewModel, IOfflineQueueView
    {
        private readonly Cmd<QueueItem> _deleteCmd;
        private readonly Cmd<QueueItem> _retryCmd;
        private readonly Unenroller _unenroller;

        public string Title { get; private set; }

        /// <summary>
        /// A private copy owned by this view model, so UpdateItem and RemoveItem can change it in
        /// place without touching the caller's list.
        /// </summary>
        private List<QueueItem> _items = new List<QueueItem>();

        public IReadOnlyList<QueueItem> Items
        {
            get => _items;
            set
            {
                // The copy is taken so later edits do not change the list the presenter passed in.
                _items = value.ToList();
                RaisePropertyChanged(nameof(Items));
            }
        }

        public OfflineQueueViewModel(IOfflineQueueViewPresenter presenter)
        {
            // Enrolment comes before OnInitialize so the presenter can call Initialize on this
            // view. The unenroller is kept so the presenter can be released when the view closes.
            _unenroller = presenter.Enrol(this);
            presenter.OnInitialize.Start();

            _deleteCmd = new Cmd<QueueItem>(item => presenter.OnRemove.Run(item));
            _retryCmd = new Cmd<QueueItem>(item => presenter.OnRetry.Run(item));
        }

        public ICommand RetryCommand => _retryCmd;

        public ICommand DeleteCommand => _deleteCmd;

        public void Unenrol() => _unenroller.Unenrol();

        public void Initialize(string title, IReadOnlyList<QueueItem> items)
        {
            Title = title;
            Items = items;
        }

        public void UpdateItem(QueueItem item)
        {
            // Items are matched by ItemId(), not by reference, so an updated instance replaces the
            // old entry with the same id.
            var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());
            // An id that is not in the list is ignored and raises no notification.
            if (index >= 0)
            {
                _items[index] = item;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public void RemoveItem(QueueItem item)
        {
            var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());
            if (index >= 0)
            {
                _items.RemoveAt(index);
                RaisePropertyChanged(nameof(Items));
            }
        }
    }

}
