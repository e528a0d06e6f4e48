/*
 * Holds a link item's settings, linked through Parent to the interaction level: large text, small
 * text and URI as localized templates, plus a LinkType from the runtime UI namespace.
 */
using System;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class LinkItemTemplateContainer
	{
		/// <summary>
		/// Arguments are stored without checks, so null templates pass straight through to the
		/// properties, and the link type is kept exactly as given.
		/// </summary>
		public LinkItemTemplateContainer(LocalizedTemplateString largeText, LocalizedTemplateString smallText, LocalizedTemplateString uri, LinkType linkType, InteractionItemTemplateContainer parent)
		{
			LargeText = largeText;
			SmallText = smallText;
			Uri = uri;
			LinkType = linkType;
			Parent = parent;
		}

		public LocalizedTemplateString LargeText
		{
			get;
			private set;
		}

		public LocalizedTemplateString SmallText
		{
			get;
			private set;
		}

		public LocalizedTemplateString Uri
		{
			get;
			private set;
		}

		
		public LinkType LinkType
		{
			get;
			private set;
		}

		public InteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
