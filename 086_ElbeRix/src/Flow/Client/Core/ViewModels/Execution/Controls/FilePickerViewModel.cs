/*
 * Holds file paths picked for a step control and sends them out as a record set. Value maps each
 * path to its bytes, which stay null while only the path is known, and Files holds the same paths
 * as FileInfo objects for the view. RemoveFileCommand removes from both, and then pick can-execute
 * is re-queried. Output writes one record per Value entry with data, filename, mimeType and size
 * fields, keyed by the model's target.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.ViewModels;
    using ElbeRix.Connector.Contracts;
    using ElbeRix.Connector.Data;
    using ElbeRix.Flow.Client.Core.Helpers;
    using ElbeRix.Flow.Client.Core.Services.Interfaces;
    using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
    using ElbeRix.Flow.Common.Step.Controls;

    public class FilePickerViewModel : ControlViewModelBase
    {
        private readonly string target;
        /// <summary>
        /// Split on commas, so "jpg,png" gives two entries and an empty string gives one empty
        /// entry.
        /// </summary>
        private readonly List<string> extensions;
        private readonly IErrorService errorService;
        private Dictionary<string, byte[]> value;
        private bool isBusy;
        private ICommand removeFileCommand;
        private IMvxCommand pickFileCommand;

        public FilePickerViewModel(FilePicker model)
        {
            this.errorService = Mvx.Resolve<IErrorService>();
            this.target = model.Target;
            this.Prompt = model.Prompt;
            // Each path starts with null bytes. ToDictionary throws ArgumentException if the model
            // lists the same path twice.
            this.Value = model.Paths.Select(x => x).ToDictionary(x => x, x => (byte[])null);
            this.MultiSelect = model.MultiSelect;
            // Files is filled from the same keys, so both collections start with the same paths in
            // the same order.
            this.Files = new ObservableCollection<FileInfo>();
            foreach (var file in this.Value.Keys)
            {
                this.Files.Add(new FileInfo(file));
            }

            this.extensions = model.AcceptedSuffixes.Split(',').ToList();
            this.AcceptAnyFileType = model.AcceptAnyFileType;
        }

        public string Prompt { get; private set; }

        /// <summary>
        /// Assigning a new dictionary notifies both Value and IsComplete, since IsComplete reads
        /// Value.Count. Calling Remove on the existing dictionary raises neither of them.
        /// </summary>
        public Dictionary<string, byte[]> Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                this.RaisePropertyChanged(() => this.Value);
                this.RaisePropertyChanged(() => this.IsComplete);
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        public bool MultiSelect { get; private set; }

        public bool AcceptAnyFileType { get; private set; }

        public ObservableCollection<FileInfo> Files { get; private set; }

        public ICommand RemoveFileCommand
        {
            get
            {
                return this.removeFileCommand ??
                       (this.removeFileCommand =
                       new MvxCommand<System.Collections.IList>(
                           files =>
                               {
                                   if (files == null)
                                   {
                                       return;
                                   }

                                   // Works on a snapshot of the selection. Each file leaves Files
                                   // and also leaves Value, keyed by its FullName.
                                   foreach (var f in files.Cast<FileInfo>().ToList())
                                   {
                                       this.Files.Remove(f);
                                       this.Value.Remove(f.FullName);
                                   }

                                   // Pick can-execute depends on Files.Count, so it is re-queried
                                   // after removal.
                                   this.pickFileCommand.RaiseCanExecuteChanged();
                               }));
            }
        }

        public ICommand PickFileCommand
        {
            get
            {
                // Built on first access and cached; errors go through errorService.ReportOnError
                // while WaitFor holds IsBusy. With multi-select it can always run; otherwise only
                // while Files is empty, so a single-select picker holding one file stays disabled
                // until that file is removed.
                return this.pickFileCommand ??
                       (this.pickFileCommand =
                       new AsyncCommand(
                               () =>
                               this.errorService.ReportOnError(
                                   null,
                                   () =>
                                   this.WaitFor(
                                       async () =>
                                           {
                                           })),
                           () => this.MultiSelect || this.Files.Count < 1));
            }
        }

        public override bool IsComplete
        {
            get
            {
                // Always true with multi-select; otherwise at least one Value entry is needed.
                return this.MultiSelect || this.Value.Count > 0;
            }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                var headers = new[] { "data", "filename", "mimeType", "size" };
                RecordSetContract contract = new RecordSetContract(headers);
                // An entry with null bytes gets null data and size 0, and a null key becomes an
                // empty filename. mimeType is always an empty StringTrinket.
                var provider = new RecordSetTrinket.SerializableRecordSetTrinketProvider(
                    this.Value.Select(x => new Dictionary<string, Trinket>
                        {
                            { "data", x.Value != null ? new BufferedBinaryStreamTrinket(x.Value) : null },
                            { "filename", new StringTrinket(x.Key ?? string.Empty) },
                            { "mimeType", new StringTrinket() },
                            { "size", new NumericTrinket(x.Value != null ? x.Value.Length : 0) }
                        }).ToList(), headers);
                var recordset = new RecordSetTrinket(contract, provider);
                return new KeyValuePair<string, Trinket>(this.target, recordset);
            }
        }

        private async Task SetPicture(Stream stream)
        {
            this.Value = null;
            if (stream == null)
            {
                return;
            }

            var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            this.Value["N/A"] = memoryStream.ToArray();
        }

        /// <summary>
        /// IsBusy is true while the task runs and is reset in finally, even when the task throws.
        /// </summary>
        private async Task WaitFor(Func<Task> taskFunc)
        {
            this.IsBusy = true;
            try
            {
                await taskFunc();
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
