/*
 * Builds the control selectors for a list presentation in one of two layouts, chosen from the
 * presenter factory's mode. The grouped layout yields a single grouped-list selector and shows the
 * prompt inside that list. The separated layout yields a prompt selector, then a header selector
 * for each titled category and an item selector for each row. Both layouts fall back to one
 * no-data indicator selector when no category has any position, and ControlSelectors returns the
 * prompt, if any, before the list selectors.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation
{
	public class ListPresentationGroup : IControlGroup
	{
		private IMaybe<IControlSelector> PromptSelector { get; }
		private IEnumerable<IControlSelector> ListSelectors { get; }

		public static ListPresentationGroup Create(IListPresentationQuerist querist,
			IControlPresenterFactory presenterFactory)
		{
			// HasFlag tests the bit only, so the grouped layout is picked whenever the mode
			// includes ListPresentationGrouped, whatever other flags are set.
			if(presenterFactory.ControlPresenterMode.HasFlag(ControlPresenterModes.ListPresentationGrouped))
				return CreateGrouped(querist, presenterFactory);

			return CreateSeperated(querist, presenterFactory);
		}

		private static ListPresentationGroup CreateGrouped(IListPresentationQuerist querist,
			IControlPresenterFactory presenterFactory)
		{
			var listSelectors = HasData(querist)
				? Monads.Yield<IControlSelector>(
					new ListPresentationListSelector(
						presenterFactory.CreateListPresentationListPresenter(querist)))
				: Monads.Yield<IControlSelector>(
					new GenericNoDataIndicatorSelector(presenterFactory.CreateNoDataIndicatorPresenter()));

			// There is no prompt selector here because ListPresentationListPresenter passes the
			// prompt to its own view.
			return new ListPresentationGroup(new None<IControlSelector>(), listSelectors);
		}

		private static ListPresentationGroup CreateSeperated(IListPresentationQuerist querist,
			IControlPresenterFactory presenterFactory)
		{
			// The separated layout always shows the prompt, even when the no-data indicator
			// replaces the rows.
			var promptBridge = new ListPresentationPromptBridge(querist.Prompt());
			var promptPresenter = presenterFactory.CreateListPresentationPromptPresenter(promptBridge);
			var listSelectors = CreateListSelectors(querist, presenterFactory);

			return new ListPresentationGroup(
				new ListPresentationPromptSelector(promptPresenter).ToSome<IControlSelector>(),
				listSelectors);
		}

		/// <summary>
		/// Returns true if at least one category has a position. Titles alone do not count, so two
		/// titled but empty categories give false.
		/// </summary>
		private static bool HasData(IListPresentationQuerist querist)
		{
			return Enumerable.Range(0, querist.NumberOfCategories())
				.SelectMany(querist.PositionsInCategory)
				.Any();
		}

		private static IEnumerable<IControlSelector> CreateListSelectors(IListPresentationQuerist querist,
			IControlPresenterFactory presenterFactory)
		{
			// The data branch stays a deferred query, so the factory creates the category and item
			// presenters while ControlSelectors is being enumerated.
			if (HasData(querist))
				return Enumerable.Range(0, querist.NumberOfCategories())
					.SelectMany(i => CreateCategoryListSelectors(i, querist, presenterFactory));

			return Monads.Yield<IControlSelector>(
				new GenericNoDataIndicatorSelector(presenterFactory.CreateNoDataIndicatorPresenter()))
				.ToList();
		}

		private static IEnumerable<IControlSelector> CreateCategoryListSelectors(int categoryIndex,
			IListPresentationQuerist querist,
			IControlPresenterFactory presenterFactory)
		{
			// Untitled categories get no header selector, but their rows still follow.
			if (querist.TitleOfCategory(categoryIndex).IsSome())
			{
				var categoryBridge =
					new ListPresentationCategoryBridge(
						querist.TitleOfCategory(categoryIndex)
							.Select(t => t)
							.Otherwise(string.Empty));
				var categoryPresenter = presenterFactory.CreateListPresentationCategoryPresenter(categoryBridge);
				yield return new ListPresentationCategorySelector(categoryPresenter);
			}

			foreach (var position in querist.PositionsInCategory(categoryIndex))
			{
				var itemBridge = new ListPresentationItemBridge(querist, position);
				var itemPresenter = presenterFactory.CreateListPresentationItemPresenter(itemBridge);
				yield return new ListPresentationItemSelector(itemPresenter);
			}
		}

		private ListPresentationGroup(IMaybe<IControlSelector> promptSelector,
			IEnumerable<IControlSelector> listSelectors)
		{
			PromptSelector = promptSelector;
			ListSelectors = listSelectors;
		}

		public IEnumerable<IControlSelector> ControlSelectors()
		{
			if (PromptSelector.TryGetValue(out var promptSelector))
				yield return promptSelector;

			foreach (var listSelector in ListSelectors)
				yield return listSelector;
		}

		public bool WantsRefresh() => false;
	}

	/// <summary>
	/// Identifies a row by its Row index and its Group; the constructor takes row before group.
	/// </summary>
	public readonly struct ListPresentationPosition
	{
		public ListPresentationPosition(int row, int group)
		{
			Row = row;
			Group = group;
		}

		public int Row { get; }
		public int Group { get; }
	}
}
