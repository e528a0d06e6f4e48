/*
 * Builds a file list control from configured settings. CreateAsync resolves the prompt and copies
 * the flags and Target into a FileBox. It then adds file references from two record sets: first
 * the one Source resolves to, then the one already stored under Target, which it marks IsNew. Each
 * record supplies a "filename" field and a "data" stream field. Streams are not opened while the
 * list is built; each reference opens its stream only when its StreamFunc is called.
 * SaveStateAsync replaces the Target trinket with its resolved record set, and EnterAsync and
 * ExitAsync do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class FileBoxFactory : ControlFactory
    {
        public string Target { get; set; }

        /// <summary>
        /// Получает или задает подсказку.
        /// </summary>
        public MultilanguageString Prompt { get; set; }

        /// <summary>
        /// Получает или задает значение, допускающее добавление файлов.
        /// </summary>
        public bool AllowAdd { get; set; }

        /// <summary>
        /// Получает или задает значение, допускающее удаление файлов.
        /// </summary>
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Получает или задает источник.
        /// </summary>
        public VariableUsage Source { get; set; }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Prompt has no default value, so it must be set before CreateAsync runs.
            string prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler);

            FileBox control = new FileBox() { AllowAdd = AllowAdd, AllowDelete = AllowDelete, Prompt = prompt, Target = Target };

            // Without a Source, no existing files are listed; files already added under Target
            // are still listed.
            if (Source != null)
            {
                Trinket source = await Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                RecordSetTrinket recordSet;

                // A Source value that is not a record set is skipped without error, so no existing
                // files are listed from it.
                recordSet = source as RecordSetTrinket;

                if (recordSet != null)
                {
                    // The reader is disposed when the loop ends, but each reference keeps the data
                    // trinket itself for later stream access.
                    using (IRecordTrinketReader reader = recordSet.GetReader())
                    {
                        while (reader.Read())
                        {
                            string fileName = TrinketConvert.Convert<StringTrinket>(reader["filename"]).Value;
                            BinaryStreamTrinket data = reader["data"] as BinaryStreamTrinket;

                            // Data is declared inside the loop, so each lambda captures its own
                            // record's stream rather than the last one read.
                            control.FileReferences.Add(new FileBox.FileReference() { Name = fileName, StreamFunc = () => data.GetStream() });
                        }
                    }
                }
            }

            TrinketProxy proxy;

            if (trinkets.TryGetValue(Target, out proxy))
            {
                // Unlike Source, the Target value is converted rather than type-tested, so
                // whatever is stored there must convert to a record set.
                RecordSetTrinket recordSet = TrinketConvert.Convert<RecordSetTrinket>(await proxy.ResolveAsync(trinkets, workflowTaskScheduler));

                foreach (RecordTrinket record in recordSet)
                {
                    string fileName = TrinketConvert.Convert<StringTrinket>(record["filename"]).Value;
                    BinaryStreamTrinket data = record["data"] as BinaryStreamTrinket;

                    // IsNew separates files added in this step from the files listed from Source.
                    control.FileReferences.Add(new FileBox.FileReference() { Name = fileName, StreamFunc = () => data.GetStream(), IsNew = true });
                }
            }

            return control;
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy proxy;

            // The resolved record set is stored back under Target, so the next CreateAsync lists
            // these files again as new.
            if (trinkets.TryGetValue(Target, out proxy))
                trinkets[Target] = TrinketConvert.Convert<RecordSetTrinket>(await proxy.ResolveAsync(trinkets, workflowTaskScheduler));
        }
    }
}
