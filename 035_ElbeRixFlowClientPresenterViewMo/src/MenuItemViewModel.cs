/*
 * Wraps one home-menu entry that is either a workflow or an inbox and derives display values for
 * binding by matching on it. Title, description, colour and icon come from whichever side is
 * present, while the badge count comes only from an inbox and the paused flag only from a
 * workflow. Two callbacks handle plain and contextual clicks, and Actual exposes the wrapped value
 * so callers can match on it themselves.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class MenuItemViewModel
    {
        /// <summary>
        /// Left side is a workflow, right side an inbox; every property below decides by matching
        /// on this value.
        /// </summary>
        private readonly Either<Workflow, Inbox> _actual;
        private readonly Action _onClick;
        private readonly Action _onContextualClick;

        public MenuItemViewModel(
            Either<Workflow, Inbox> actual,
            Action onClick,
            Action onContextualClick)
        {
            _actual = actual;
            _onClick = onClick;
            _onContextualClick = onContextualClick;
        }

        public Either<Workflow, Inbox> Actual
        {
            get
            {
                return _actual;
            }
        }
        
        public string Title
        {
            get
            {
                return _actual.Match(w => w.Title, i => i.Title);
            }
        }

        public string Description
        {
            get
            {
                return _actual.Match(w => w.Description, i => i.Description);
            }
        }

        public string Color
        {
            get
            {
                return _actual.Match(w => w.ThemeColorHexCode, i => i.ThemeColorHexCode);
            }
        }

        public string Icon
        {
            get
            {
                return _actual.Match(w => w.Icon, i => i.Icon);
            }
        }

        public bool IsWorkflow
        {
            get
            {
                return _actual.Match(w => true, i => false);
            }
        }

        public bool IsInbox
        {
            get
            {
                return _actual.Match(w => false, i => true);
            }
        }

        public int Amount
        {
            get
            {
                // A workflow always shows 0, so a view that hides a zero badge shows none for
                // workflows.
                return _actual.Match(w => 0, i => i.BadgeValue);
            }
        }

        public bool IsPaused
        {
            get
            {
                // Only workflows can be paused; an inbox always reports false.
                return _actual.Match(w => w.IsPaused, i => false);
            }
        }

        public void Click()
        {
            _onClick();
        }

        public void ContextualClick()
        {
            // A separate action from Click, so a contextual gesture can do something other than
            // open the entry.
            _onContextualClick();
        }
    }
}
