/*
 * Node of a workflow tree with id, name, kind flags and child items; Children is not initialised
 * and stays null until set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Flow
{
	public class WorkflowTreeItem
	{
		public String Id { get; set; }

		public String Name { get; set; }

		public Boolean IsMachineWorkflow { get; set; }

		/// <summary>
		/// Computed from IsMachineWorkflow, so it has no setter.
		/// </summary>
		public Boolean IsUserWorkflow { get { return !IsMachineWorkflow; } }

		public Boolean IsPublished { get; set; }

		public Boolean IsDataSourceWorkflow { get; set; }

		public Boolean IsDataSourceWithPagingAndFilteringWorkflow { get; set; }

		public Boolean IsMenu { get; set; }

		public List<WorkflowTreeItem> Children { get; set; }
	}
}
