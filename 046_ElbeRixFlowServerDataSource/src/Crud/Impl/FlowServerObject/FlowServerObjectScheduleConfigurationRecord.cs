/*
 * Maps an object's schedule settings between the shared domain form and a row of the
 * DBFlowServerObjectScheduleConfiguration table, keyed by the server object identifier so each
 * object has at most one row.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	[Table("DBFlowServerObjectScheduleConfiguration")]
	public class FlowServerObjectScheduleConfigurationRecord
	{
		[PrimaryKey()]
		public Guid ServerObjectIdentifier { get; set; }
		public string MachineUser { get; set; }
		public string RepeatInterval { get; set; }
		public DateTime Start { get; set; }
		public DateTimeOffset? StartTz { get; set; }
		public bool HasEnd { get; set; }
		public DateTime End { get; set; }
		public DateTimeOffset? EndTz { get; set; }
		public bool Enable { get; set; }
		public string Status { get; set; }

		public SharedFlowServerObjectScheduleConfiguration ToDomain()
		{
			return new SharedFlowServerObjectScheduleConfiguration
			{
				MachineUser = MachineUser,
				Enable = Enable,
				End = End,
				EndTz = EndTz ?? new DateTimeOffset(End),
				HasEnd = HasEnd,
				RepeatInterval = RepeatInterval,
				Start = Start,
				StartTz = StartTz ?? new DateTimeOffset(Start),
				ServerObjectIdentifier = ServerObjectIdentifier,
				Status = Status
			};
		}

		public static FlowServerObjectScheduleConfigurationRecord FromDomain(SharedFlowServerObjectScheduleConfiguration sharedFlowServerObjectScheduleConfiguration)
		{
			return new FlowServerObjectScheduleConfigurationRecord
			{
				ServerObjectIdentifier = sharedFlowServerObjectScheduleConfiguration.ServerObjectIdentifier,
				Start = sharedFlowServerObjectScheduleConfiguration.Start,
				RepeatInterval = sharedFlowServerObjectScheduleConfiguration.RepeatInterval,
				HasEnd = sharedFlowServerObjectScheduleConfiguration.HasEnd,
				Enable = sharedFlowServerObjectScheduleConfiguration.Enable,
				MachineUser = sharedFlowServerObjectScheduleConfiguration.MachineUser,
				End = sharedFlowServerObjectScheduleConfiguration.End,
				Status = sharedFlowServerObjectScheduleConfiguration.Status,
				StartTz = sharedFlowServerObjectScheduleConfiguration.StartTz,
				EndTz = sharedFlowServerObjectScheduleConfiguration.EndTz
			};
		}
	}
}
