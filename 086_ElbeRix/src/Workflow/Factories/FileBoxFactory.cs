/*
 * Builds a file box control whose file list comes from two record sets, each record read through
 * its "filename" and "data" fields. Records from the optional Source variable are added first.
 * Records already stored under Target follow, marked as new. SaveStateAsync converts Target to a
 * record set; EnterAsync and ExitAsync do nothing.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace ElbeRix.Workflow.Factories
{
	public class FileBoxFactory : ControlFactory
	{
		public string Target
		{
			get;
			set;
		}
		public MultilanguageString Prompt
		{
			get;
			set;
		}
		public bool AllowAdd
		{
			get;
			set;
		}
		public bool AllowDelete
		{
			get;
			set;
		}
		public VariableUsage Source
		{
			get;
			set;
		}
		public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
		public async override Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			FileBox fileBox = new FileBox
			{
				AllowAdd = this.AllowAdd,
				AllowDelete = this.AllowDelete,
				Prompt = await this.Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
				Target = this.Target
			};
			// Existing files load only when Source is set; files already in Target are shown either
			// way.
			if (this.Source != null)
			{
				// The as cast means a Source that resolves to something other than a record set
				// adds no files.
				RecordSetTrinket recordSetTrinket = await this.Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false) as RecordSetTrinket;
				if (recordSetTrinket != null)
				{
					using (IRecordTrinketReader recordTrinketReader = recordSetTrinket.GetReader())
					{
						while (recordTrinketReader.Read())
						{
							string tempName = TrinketConvert.Convert<StringTrinket>(recordTrinketReader["filename"]).Value;
							// If "data" is not a BinaryStreamTrinket, bst is null, and this
							// surfaces only when StreamFunc is called.
							BinaryStreamTrinket bst = recordTrinketReader["data"] as BinaryStreamTrinket;
							// The stream is opened lazily: StreamFunc captures this record's own
							// bst, and GetStream runs each time the delegate is invoked.
							fileBox.FileReferences.Add(new FileBox.FileReference
							{
								Name = tempName,
								StreamFunc = delegate
								{
									return bst.GetStream();
								}
							});
						}
					}
				}
			}
			TrinketProxy tp;
			if (trinkets.TryGetValue(this.Target, out tp))
			{
				// Here the value is converted to a record set rather than soft-cast as with
				// Source.
				RecordSetTrinket recordSetTrinket2 = TrinketConvert.Convert<RecordSetTrinket>(await tp.ResolveAsync(trinkets, workflowTaskScheduler));
				foreach (RecordTrinket current in recordSetTrinket2)
				{
					string tempName = TrinketConvert.Convert<StringTrinket>(current["filename"]).Value;
					BinaryStreamTrinket bst = current["data"] as BinaryStreamTrinket;
					// IsNew separates files held in Target from Source files, which keep the
					// default.
					fileBox.FileReferences.Add(new FileBox.FileReference
					{
						Name = tempName,
						StreamFunc = delegate
						{
							return bst.GetStream();
						},
						IsNew = true
					});
				}
			}
			return fileBox;
		}
		public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
		public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy trinketProxy;
			// A present target is stored back as its resolved value converted to a record set. An
			// absent one is left alone.
			if (trinkets.TryGetValue(this.Target, out trinketProxy))
			{
				trinkets[this.Target] = TrinketConvert.Convert<RecordSetTrinket>(await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler));
			}
		}
	}
}
