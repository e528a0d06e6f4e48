/*
 * Wraps one inbox entry that is either a task or a category and turns it into display values for
 * binding. Each getter matches on the wrapped value: task entries supply their own fields, while
 * category entries yield empty strings, false flags or an empty-Guid inbox id. Title and Text are
 * the only values a category fills in, both from its text. Click runs whatever callback the
 * creator passed in.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class InboxItemViewModel
    {
        /// <summary>
        /// Left side is a task, right side a category; every property below decides by matching on
        /// this value.
        /// </summary>
        private readonly IEither<InboxTask, InboxCategory> _actual;
        private readonly Action _onClick;

        public InboxItemViewModel(IEither<InboxTask, InboxCategory> actual, Action onClick)
        {
            _actual = actual;
            _onClick = onClick;
        }

        public string Title
        {
            get
            {
                return _actual.Match(t => t.Title, c => c.Text);
            }
        }

        public string Description
        {
            get
            {
                return _actual.Match(t => t.Description, _ => string.Empty);
            }
        }

        public string Color
        {
            get
            {
                return _actual.Match(t => t.ColorCode, _ => string.Empty);
            }
        }

        public string Icon
        {
            get
            {
                return _actual.Match(t => t.Icon, _ => string.Empty);
            }
        }

        public string Text
        {
            get
            {
                // Mirrors Description: a task gives an empty Text, so a view can tell the two
                // kinds apart by which string is filled.
                return _actual.Match(t => string.Empty, c => c.Text);
            }
        }

        public bool IsCategory
        {
            get
            {
                return _actual.Match(t => false, _ => true);
            }
        }

        public bool IsTask
        {
            get
            {
                return _actual.Match(t => true, _ => false);
            }
        }

        public bool IsPaused
        {
            get
            {
                return _actual.Match(t => t.IsPaused, _ => false);
            }
        }

        public bool IsStarred
        {
            get
            {
                return _actual.Match(t => t.IsStarred, _ => false);
            }
        }

        public bool IsImportant
        {
            get
            {
                return _actual.Match(t => t.IsImportant, _ => false);
            }
        }

        public InboxId InboxId
        {
            get
            {
                // A category has no inbox, so it reports Guid.Empty; InboxViewModel.GetInboxId
                // skips categories by checking IsTask first.
                return _actual.Match(t => t.InboxId, _ => new InboxId(Guid.Empty));
            }
        }

        /// <summary>
        /// The callback is fixed at construction; in InboxViewModel it closes over this entry so
        /// the click can be routed back to it.
        /// </summary>
        public void Click()
        {
            _onClick();
        }
    }
}
