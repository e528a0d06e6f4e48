/*
 * Root of the item chain, with no Parent of its own. It holds the item's Guid identity, its layout
 * row number and the hide-condition template, all set once in the constructor.
 */
using System;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class InteractionItemTemplateContainer
	{
		public InteractionItemTemplateContainer(Guid identity, int layoutRow, TemplateString conditionToHideTemplate)
		{
			Identity = identity;
			LayoutRow = layoutRow;
			ConditionToHideTemplate = conditionToHideTemplate;
		}

		public Guid Identity
		{
			get;
			private set;
		}

		public int LayoutRow
		{
			get;
			private set;
		}

		public TemplateString ConditionToHideTemplate
		{
			get;
			private set;
		}
	}
}
