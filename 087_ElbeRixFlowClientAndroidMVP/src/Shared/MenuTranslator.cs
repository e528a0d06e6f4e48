/*
 * Sets menu item titles by id, skipping ids the menu lacks, and returns itself so calls can be
 * chained.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
	class MenuTranslator
	{
		public MenuTranslator(IMenu menu)
		{
			Menu = menu;
		}

		IMenu Menu { get; }

		public MenuTranslator Translate(int id, string text)
		{
			Menu.FindItem(id)?.SetTitle(text);
			return this;
		}
	}
}
