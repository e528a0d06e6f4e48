/*
 * Base type for menu entries that exposes their display members. Create picks the concrete type
 * from the shared item.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	public abstract class WorkflowMenuItem
	{
		public abstract bool IsVisible { get; }

		public abstract string Title { get; }

		public abstract string Description { get; }

		public abstract string IconString { get; }

		public abstract IEnumerable<string> AllIconStrings { get; }

		internal static WorkflowMenuItem Create(SharedMenuItem item, IMenuJobStateAccessor jobStateAccessor, ITranslationResolver translationResolver, IThemeColorProvider themeColorProvider, ICommonTrinketsAccessor commonTrinketsAccessor)
		{
			// An inbox item becomes a ConfiguredInbox built from its inbox data. Any other item
			// becomes a StartableWorkflow built from its workflow header.
			if (item.IsInbox())
				return new ConfiguredInbox(item.InboxOrNull, translationResolver, themeColorProvider, commonTrinketsAccessor, jobStateAccessor);

			return new StartableWorkflow(item.WorkflowHeaderOrNull, jobStateAccessor, translationResolver);
		}
	}
}
