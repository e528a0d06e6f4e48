/*
 * Holds an image viewer item's settings: a localized URI template and a Parent link straight to
 * the shared interaction settings, with no input level between them.
 */
using System;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class ImageViewerItemTemplateContainer
	{
		public ImageViewerItemTemplateContainer(LocalizedTemplateString uri, InteractionItemTemplateContainer parent)
		{
			Uri = uri;
			Parent = parent;
		}

		public LocalizedTemplateString Uri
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
