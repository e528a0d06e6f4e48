/*
 * Sets menu item titles by id; Translate returns the same instance so calls chain, and ids missing
 * from the menu are skipped.
 */
using Android.Views;
using AndroidX.AppCompat.App;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    internal class MenuTranslator
    {
        public MenuTranslator(IMenu menu)
        {
            Menu = menu;
        }

        private IMenu Menu { get; }

        public MenuTranslator Translate(int id, string text)
        {
            Menu.FindItem(id)?.SetTitle(text);
            return this;
        }
    }
}
