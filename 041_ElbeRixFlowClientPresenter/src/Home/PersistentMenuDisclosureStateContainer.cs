/*
 * Wraps another menu disclosure state so that expanded flags persist in a preferences store. On
 * first use it copies the saved entries into the inner state. After each change it writes every
 * known menu back under the same key. Reads and writes otherwise go to the inner state once that
 * first load has happened.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class PersistentMenuDisclosureStateContainer : IMenuDisclosureState
    {
        /// <summary>
        /// Set after the first load, so stored entries are copied into the inner state only once
        /// per instance.
        /// </summary>
        private bool _hasRead;

        public PersistentMenuDisclosureStateContainer(IPreferencesStore store,
            string key, 
            IMenuDisclosureState inner, 
            IExceptionCaughtLogger exceptionCaughtLogger)
        {
            Store = store;
            Key = key;
            Inner = inner;
            ExceptionCaughtLogger = exceptionCaughtLogger;
        }

        private IPreferencesStore Store { get; }
        private string Key { get; }
        public IMenuDisclosureState Inner { get; }
        public IExceptionCaughtLogger ExceptionCaughtLogger { get; }

        public IMaybe<bool> IsMenuExpanded(MenuId menuId)
        {
            ReadIfNeeded();
            return Inner.IsMenuExpanded(menuId);
        }

        public void SetMenuExpanded(MenuId menuId, bool expanded)
        {
            ReadIfNeeded();
            Inner.SetMenuExpanded(menuId, expanded);
            Write();
        }

        public IEnumerable<MenuId> KnownMenusIds()
        {
            ReadIfNeeded();
            return Inner.KnownMenusIds();
        }

        private void ReadIfNeeded()
        {
            if (!_hasRead)
            {
                // When the store has no value or parsing fails, an empty dictionary results and
                // nothing is copied; the Try wrapper catches and logs the parse exception.
                var menus = Store.GetStrings(Key)
                    .Select(TryParse).Flatten()
                    .OtherwiseNew();
                foreach (var id in menus.Keys)
                {
                    Inner.SetMenuExpanded(id, menus[id]);
                }
                _hasRead = true;
            }
        }

        private IMaybe<Dictionary<MenuId, bool>> TryParse(IEnumerable<string> persisted)
        {
            return ExceptionCaughtLogger.Try(() => Parse(persisted));
        }

        private Dictionary<MenuId, bool> Parse(IEnumerable<string> persisted)
        {
            // Each entry splits into a short-guid id and a bool text. A duplicate id makes
            // ToDictionary throw, and TryParse then discards the whole stored set.
            return persisted.Select(e => DelimitedString.Split(e))
                .ToDictionary(pair => MenuId.Parse(pair[0]), pair => bool.Parse(pair[1]));
        }

        private void Write()
        {
            Store.PutStrings(Key, EntriesForMenus(Inner.KnownMenusIds()));
        }

        private IEnumerable<string> EntriesForMenus(IEnumerable<MenuId> menuIds)
        {
            return menuIds.Select(EntryForMenu);
        }

        private string EntryForMenu(MenuId menuId)
        {
            // A known id whose inner state is unset is written as False.
            return DelimitedString.Join(menuId.ToString(),
                Inner.IsMenuExpanded(menuId).Select(b => b.ToString()).
                Otherwise(() => false.ToString()));
        }
    }
}
