/*
 * Base class for inboxes shown in the workflow menu. Subclasses supply the identifier, color and
 * resumable workflows. Lookups, icon lists and theme colors are derived from those workflows.
 * SecondThemeColor and ThirdThemeColor stay null until a subclass calls UpdateThemeColors.
 */
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	public abstract class Inbox : WorkflowMenuItem
	{
		private const string DefaultColor = "#D0EDB6";

		public abstract Guid Identifier { get; }
		public abstract string Color { get; }

		public abstract ResumableWorkflow this[string key] { get; }
		public abstract IReadOnlyList<ResumableWorkflow> ResumableWorkflows { get; }
		public virtual bool CatchesSeeds { get { return false; } }

		public override bool IsVisible { get { return true; } }
		public ResumableWorkflow this[int index] { get { return ResumableWorkflows[index]; } }
		public bool HasRunningWorkflow { get { return ResumableWorkflows.Any(w => w.IsRunning); } }

		public virtual string ThemeColor
		{
			get
			{
				return DefaultColor;
			}
		}

		public string SecondThemeColor { get; private set; }
		public string ThirdThemeColor { get; private set; }

		/// <summary>
		/// Yields the inbox's own icon first and then each distinct workflow icon, so the inbox
		/// icon can appear twice if a workflow shares it.
		/// </summary>
		public override IEnumerable<string> AllIconStrings
		{
			get
			{
				yield return IconString;
				foreach (var iconString in ResumableWorkflows.Select(w => w.IconString).Distinct())
				{
					yield return iconString;
				}
			}
		}

		public bool ContainsHandedOverWorkflow(Guid handoverIdentity)
		{
			return GetHandedOverWorkflowOrNull(handoverIdentity) != null;
		}

		public bool ContainsSeededWorkflow(string seedKey, Guid workflowIdentity)
		{
			return GetSeededWorkflowOrNull(seedKey, workflowIdentity) != null;
		}

		/// <summary>
		/// Only handed-over workflows are searched, so a seed workflow never matches here.
		/// </summary>
		protected ResumableWorkflow GetHandedOverWorkflowOrNull(Guid handoverIdentity)
		{
			return ResumableWorkflows.OfType<ResumableHandedOverWorkflow>().FirstOrDefault(r => r.HandoverIdentity == handoverIdentity);
		}

		protected ResumableWorkflow GetSeededWorkflowOrNull(string seedKey, Guid workflowIdentity)
		{
			return ResumableWorkflows.OfType<ResumableSeedWorkflow>().FirstOrDefault(r => r.Key == seedKey && r.WorkflowIdentity == workflowIdentity);
		}

		/// <summary>
		/// Collects the distinct workflow colors that differ from this inbox's ThemeColor, in list
		/// order. For example, with workflow colors A, the inbox color, B and A, the result is A
		/// and B, so Second becomes A and Third becomes B. With only A, both become A. With no
		/// differing colors, both fall back to ThemeColor.
		/// </summary>
		protected void UpdateThemeColors()
		{
			var colors = ResumableWorkflows.Where(w => w.ThemeColor != this.ThemeColor).Select(w => w.ThemeColor).Distinct().ToArray();
			if (colors.Length >= 2)
			{
				SecondThemeColor = colors[0];
				ThirdThemeColor = colors[1];
			}
			else if (colors.Length >= 1)
			{
				SecondThemeColor = colors[0];
				ThirdThemeColor = colors[0];
			}
			else
			{
				SecondThemeColor = ThemeColor;
				ThirdThemeColor = ThemeColor;
			}
		}
	}
}
