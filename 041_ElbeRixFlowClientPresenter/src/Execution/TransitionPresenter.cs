/*
 * Shows transition progress: messages are collected in order, the newest one counts as current
 * while a message is active, and the rest are shown as leftovers. Every view change is queued
 * through the UI thread runner and then posted to the view.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class TransitionPresenter : WorkflowStepPresenter<ITransitionView>, ITransitionPresenter
    {
        private readonly IUIThreadRunner _uiThreadRunner;
        /// <summary>
        /// Grows with each progress message that has a value and is emptied only by Clear.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Set by PutProgressMessage; when false the last message is no longer current and joins
        /// the leftovers.
        /// </summary>
        private bool _hasMessageCurrently;
        private bool _visible;

        public TransitionPresenter(IUIThreadRunner uiThreadRunner)
        {
            _uiThreadRunner = uiThreadRunner;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnRefresh = new ActionStartableCommand(Refresh);
        }
        public IStartableCommand OnRefresh { get; }
        public IStartableCommand OnInitialize { get; }

        private void Initialize()
        {
            // Initialize and UpdateView both take the last message as the current one and remove
            // it from the leftover messages.
            var currentMessage = Actually.If(_hasMessageCurrently).Then(() => _messages.LastOrNone()).Flatten();
            // Example: messages a and b with a current message give current b and leftovers a;
            // after PutProgressMessage with no value the current is empty and the leftovers are a
            // and b.
            var leftoverMessages = _hasMessageCurrently
                ? _messages.Take(_messages.Count - 1).ToList()
                : _messages.ToList();
            // The lists were built with ToList beforehand, so the queued callback sees a snapshot
            // that later changes to the message list cannot alter.
            _uiThreadRunner.Run(() =>
            {
                View.Post(view => view.Initialize(_visible, currentMessage, leftoverMessages));
            });
        }

        public void Clear()
        {
            _hasMessageCurrently = false;
            _messages.Clear();
            UpdateView();
        }

        public bool IsShowing => _visible;

        public void Show()
        {
            // Set before queuing, so IsShowing changes at once even though the view is updated
            // later.
            _visible = true;
            _uiThreadRunner.Run(() =>
            {
                View.Post(view => view.SetVisible(true));
            });
        }

        public void Hide()
        {
            _visible = false;
            _uiThreadRunner.Run(() =>
            {
                View.Post(view => view.SetVisible(false));
            });
        }

        public void PutProgressMessage(IMaybe<string> message)
        {
            _hasMessageCurrently = message.IsSome();
            message.IfSome(_messages.Add);
            UpdateView();
        }

        private void UpdateView()
        {
            var currentMessage = Actually.If(_hasMessageCurrently).Then(() => _messages.LastOrNone()).Flatten();
            var leftoverMessages = _hasMessageCurrently
                ? _messages.Take(_messages.Count - 1).ToList()
                : _messages.ToList();
            _uiThreadRunner.Run(() =>
            {
                View.Post(view => view.Update(currentMessage, leftoverMessages));
            });
        }

        private void Refresh()
        {
            // no-op
        }
    }
}
