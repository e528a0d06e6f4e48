/*
 * Base for menu entries addressed by menu, category and item position; shared text is fetched from
 * the querist on each access, subclasses supply the theme colour and may override the title.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public abstract class Item
	{
		protected Item(IHomeViewQuerist querist, MenuId menuId, int categoryId, int itemId)
		{
			Querist = querist;
			MenuId = menuId;
			CategoryId = categoryId;
			ItemId = itemId;
		}

		public virtual string Title => Querist.TitleOfItem(MenuId, CategoryId, ItemId);

		public string Description => Querist.DescriptionOfItem(MenuId, CategoryId, ItemId);

		public string Icon => Querist.IconStringOfItem(MenuId, CategoryId, ItemId);

		public abstract string ThemeColorHexCode { get; }

		protected IHomeViewQuerist Querist { get; }

		internal MenuId MenuId { get; }

		internal int CategoryId { get; }

		internal int ItemId { get; }

		/// <summary>
		/// Equality checks only the three position values, not the runtime type, so two different
		/// subclasses at the same position compare equal; the hash combines the same three values.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Item item
				&& item.MenuId.Equals(MenuId)
				&& item.CategoryId == CategoryId
				&& item.ItemId == ItemId;
		}

		public override int GetHashCode() => HashHelper.CombineHashCodes(MenuId.GetHashCode(), CategoryId.GetHashCode(), ItemId.GetHashCode());
	}
}
