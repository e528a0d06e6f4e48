/*
 * Builds a read-only field that shows a resolved label and text, passing its layout flags through
 * unchanged. It has no Target, and its enter, exit and save steps do nothing. Apart from resolving
 * its two strings, it neither reads nor writes workflow values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Common;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
	public class RecordFieldFactory : ControlFactory
	{
		private MultilanguageString label = new MultilanguageString();
		private MultilanguageString text = new MultilanguageString();

		public MultilanguageString Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		public MultilanguageString Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		public bool UseFullWidth
		{
			get;
			set;
		}

		public bool UseLargeFont
		{
			get;
			set;
		}

		public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null)
			{
				throw new ArgumentNullException("trinkets");
			}
			return new RecordField
			{
				Label = await Label.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				Text = await Text.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				UseLargeFont = UseLargeFont,
				UseFullWidth = UseFullWidth
			};
		}

		/// <summary>
		/// There is nothing to validate, since this field collects no input.
		/// </summary>
		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
	}
}
