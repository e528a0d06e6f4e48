/*
 * Drives a file-picker step: CreateAsync lists previously chosen file names, ExitAsync enforces or
 * defaults a value, and SaveStateAsync normalises whatever arrived under Target. In single-select
 * mode the saved value ends as a record, and in multi-select mode as a record set. Each save also
 * stores the result under Target + "_old". When that key exists, the next save fills file contents
 * missing from the new records with those of old records that have the same file name. The client
 * then only needs to send metadata for files already uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class FilePickerFactory : ControlFactory
    {
        private MultilanguageString prompt = new MultilanguageString();

        public string Target { get; set; }

        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        public bool AcceptAnyFileType { get; set; }

        public string AccceptedFileSuffixes { get; set; }

        /// <summary>
        /// Decides the shape of the saved value and whether an empty selection is allowed on exit.
        /// </summary>
        public bool MultiSelect { get; set; }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            var paths = new List<string>();

            TrinketProxy proxy;
            // Only the history value is consulted, so the list shows file names saved in an
            // earlier pass of this step.
            if (trinkets.TryGetHistoryValue(Target, out proxy))
            {
                var trinket = await proxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                // Any failure while converting or reading is swallowed, leaving paths with
                // whatever names were read before it.
                try
                {
                    var recordsetTrinket = trinket.Convert<RecordSetTrinket>();
                    var reader = recordsetTrinket.GetReader();
                    while (reader.Read())
                    {
                        paths.Add(reader["filename"].ToString());
                    }
                }
                catch { }
                
            }

            // Blank names become "N/A" before duplicates are dropped, so ["a.txt", "", " ",
            // "a.txt"] becomes ["a.txt", "N/A"].
            paths = paths.Select(x => !string.IsNullOrWhiteSpace(x) ? x : "N/A").Distinct().ToList();

            var filePicker = new ElbeRix.Flow.Common.Step.Controls.FilePicker { Target = Target };

            filePicker.Prompt = await VariableStringEx.ResolveToStringAsync(Prompt.FirstOrEmpty(languageCodes), trinkets, workflowTaskScheduler).ConfigureAwait(false);
            filePicker.AcceptAnyFileType = AcceptAnyFileType;
            filePicker.AcceptedSuffixes = AccceptedFileSuffixes;
            filePicker.MultiSelect = MultiSelect;
            filePicker.Paths = paths;

            return filePicker;
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // With nothing under Target, multi-select stores an empty record set with the data,
            // filename, mimeType and size fields that the save merge reads, while single-select
            // rejects the step.
            if (!trinkets.ContainsKey(Target))
            {
                if (MultiSelect)
                {
                    trinkets[Target] = (TrinketProxy)new RecordSetTrinket(new RecordSetContract(new string[] { "data", "filename", "mimeType", "size" }), new RecordSetTrinket.SerializableRecordSetTrinketProvider());
                }
                else
                {
                    throw new InvalidOperationException("Missing value.");
                }
            }
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy trinketProxy;
            if (trinkets.TryGetValue(Target, out trinketProxy))
            {
                var value = await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                // A string value is read as a GUID pointing at a stored result and replaced by a
                // future for it; Guid.Parse throws FormatException if the text is not a GUID.
                if (value is StringTrinket)
                {
                    // Pointer -> GUID
                    trinketProxy = new TrinketFuture(Guid.Parse(value.ToString()));
                    trinkets[Target] = trinketProxy;
                }
                else if (value is RecordSetTrinket && MultiSelect)
                {
                    trinkets[Target] = (TrinketProxy)value;
                }
                else if (value is RecordSetTrinket && !MultiSelect)
                {
                    trinkets[Target] = (TrinketProxy)value.Convert<RecordTrinket>();
                }
                else if (value is RecordTrinket && !MultiSelect)
                {
                    trinkets[Target] = (TrinketProxy)value;
                }
                else if (value is BinaryStreamTrinket && !MultiSelect)
                {
                    trinkets[Target] = (TrinketProxy)value.Convert<RecordTrinket>();
                }
                else
                {
                    // Any other combination, such as a single record while MultiSelect is on, is
                    // rejected.
                    throw new InvalidOperationException();
                }

                /*
                 * for files, need to merge in the hex - we only bring down the metadata so we get arond loading large
                 * files every time.  
                 */
                
                if (trinkets.ContainsKey(Target + "_old"))
                {              
                    // Both sides are converted to record sets even in single-select mode; the
                    // result is wrapped back into a record cast further down.
                    var oldRecordSet = (await trinkets[Target + "_old"].ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)).Convert<RecordSetTrinket>();
                    var newRecordSet = (await trinkets[Target].ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)).Convert<RecordSetTrinket>();
                    var oldRecords = new List<RecordTrinket>();
                    var newRecords = new List<RecordTrinket>();
                    var oldRecordsetReader = oldRecordSet.GetReader();
                    var newRecordsetReader = newRecordSet.GetReader();

                    while (oldRecordsetReader.Read())
                    {
                        oldRecords.Add(oldRecordsetReader.ToRecordTrinket(oldRecordSet.Contract));
                    }
                    while (newRecordsetReader.Read())
                    {
                        newRecords.Add(newRecordsetReader.ToRecordTrinket(newRecordSet.Contract));
                    }

                    // A new record counts as metadata-only when it has no data field, null data,
                    // or a size of "0"; ToList fixes the selection before those records are
                    // edited.
                    foreach (var newRecord in newRecords.Where(x => !x.ContainsKey("data") || x["data"] == null || x["size"].ToString() == "0").ToList())
                    {
                        // Matches by file name and takes the first old record found; a new file
                        // with no old match keeps its empty data.
                        var oldrec = oldRecords.FirstOrDefault(x => x["filename"].Equals(newRecord["filename"]));
                        if (oldrec != null)
                        {
                            // For example, a new record {filename "a.pdf", size "0"} and an old
                            // one {filename "a.pdf", data, size 1200} leave the new record with
                            // the old data, mimeType and size 1200.
                            newRecord["data"] = oldrec["data"];
                            newRecord["mimeType"] = oldrec["mimeType"];
                            newRecord["size"] = oldrec["size"];
                        }
                    }

                    // Rebuilds the record set from copies of the merged records' dictionaries,
                    // keeping the new record set's contract and field names.
                    trinketProxy = (TrinketProxy)new RecordSetTrinket(newRecordSet.Contract, 
                        new RecordSetTrinket.SerializableRecordSetTrinketProvider(
                            newRecords.Select(x => x.Dictionary.ToDictionary(y => y.Key, y=>y.Value)).ToList(),newRecordSet.Contract.FieldNames));
                }

                // In single-select mode the value is wrapped in a record cast unless it already is
                // one, so Target resolves as a single record.
                if (!MultiSelect && !(trinketProxy is TrinketCast<RecordTrinket>))
                    trinketProxy = new TrinketCast<RecordTrinket>(trinketProxy);
                // Writing the same proxy under Target + "_old" gives the next save the records it
                // takes missing file contents from.
                trinkets[Target] = trinkets[Target + "_old"] = trinketProxy;
            }
        }
    }
}
