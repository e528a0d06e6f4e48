/*
 * Holds a sub-task list item's settings: an executable Guid identity and the sub-task templates.
 * Parent links to the multi-input level, which links on to the interaction level. SubTaskTemplates
 * keeps the caller's IEnumerable reference as given.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class SubTaskListItemTemplateContainer
	{

		public SubTaskListItemTemplateContainer(Guid executableIdentity, IEnumerable<SubTaskTemplate> subTaskTemplates, MultiInputInteractionItemTemplateContainer parent)
		{
			ExecutableIdentity = executableIdentity;
			SubTaskTemplates = subTaskTemplates;
			Parent = parent;
		}
		
		public Guid ExecutableIdentity
		{
			get;
			private set;
		}

		public IEnumerable<SubTaskTemplate>	SubTaskTemplates
		{
			get;
			private set;
		}
		public MultiInputInteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
