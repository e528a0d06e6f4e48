/*
 * Shows a list of file references for a step control, lets the view add new files and remove newly
 * added ones, and packs the new files into a record set as the control's output. The constructor
 * copies the model's references into the bound Value collection. AddFileCommand raises PickFile so
 * the view can supply a name and a stream factory. Output later opens each new file's stream,
 * turns it into a record with filename and data fields, and keys the set by the model's Target.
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
    using Cirrious.MvvmCross.ViewModels;
    using ElbeRix.Connector.Contracts;
    using ElbeRix.Connector.Data;
    using ElbeRix.Flow.Client.Core.Helpers;
    using ElbeRix.Flow.Client.Core.Services.Interfaces;
    using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
    using ElbeRix.Flow.Common.Step.Controls;

    public class FileBoxViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Kept so that AllowAdd, Prompt and Target are read from the model each time they are
        /// asked for.
        /// </summary>
        private readonly FileBox model;
        private readonly IErrorService errorService;
        private IMvxCommand addFileCommand;
        private ICommand removeFileCommand;

        public FileBoxViewModel(FileBox model)
        {
            this.model = model;
            // Value is a new collection built from view-model copies, so adding to it or removing
            // from it leaves model.FileReferences as it was.
            this.Value = new ObservableCollection<FileReference>(model.FileReferences.Select(ToFileReferenceViewModel));

            this.errorService = Cirrious.CrossCore.Mvx.Resolve<IErrorService>();
        }

        public override bool HasExternalLabel
        {
            get { return true; }
        }

        public override string ExternalLabelText
        {
            get { return this.Prompt; }
        }

        public bool AllowAdd
        {
            get { return this.model.AllowAdd; }
        }

        public string Prompt
        {
            get { return this.model.Prompt; }
        }

        public ObservableCollection<FileReference> Value { get; set; }

        public event EventHandler<PickFileEventArgs> PickFile;

        public ICommand AddFileCommand
        {
            get
            {
                // Built on first access and cached. Errors thrown by the handler go through
                // errorService.ReportOnError, and can-execute follows AllowAdd.
                return this.addFileCommand ??
                    (this.addFileCommand =
                        new AsyncCommand(
                            () =>
                            this.errorService.ReportOnError(
                                null,
                                () =>
                                this.WaitFor(
                                    async () =>
                                        {
                                            // With no subscriber the command does nothing. The
                                            // handler must fill in the arguments before it
                                            // returns, because FileName is read right after the
                                            // call; a null or empty name counts as no choice and
                                            // nothing is added.
                                            if (this.PickFile != null)
                                            {
                                                var arg = new PickFileEventArgs();
                                                this.PickFile(this, arg);
                                                if (!string.IsNullOrEmpty(arg.FileName))
                                                {
                                                    // IsNew set to true makes the file removable and
                                                    // includes it in Output.
                                                    Value.Add(new FileReference()
                                                        {
                                                            Name = arg.FileName,
                                                            StreamFunc = arg.StreamFunc,
                                                            IsNew = true
                                                        });
                                                }
                                            }
                                        })),
                            () => this.AllowAdd));
            }
        }

        public ICommand RemoveFileCommand
        {
            get
            {
                // Removal is allowed only when every selected item is new, so references loaded
                // from the model can't be removed. An empty selection passes All and removes
                // nothing.
                return this.removeFileCommand ??
                       (this.removeFileCommand =
                        new MvxCommand<System.Collections.IList>(
                            files =>
                                {
                                    if (files == null)
                                    {
                                        return;
                                    }

                                    // The loop runs over a snapshot of the selection, so each
                                    // removal from Value can't change the sequence being iterated.
                                    foreach (var f in files.Cast<FileReference>().ToList())
                                    {
                                        Value.Remove(f);
                                    }

                                    // Add can-execute is re-queried after the collection changes.
                                    this.addFileCommand.RaiseCanExecuteChanged();
                                },
                            files => files != null && files.Cast<FileReference>().All(f => f.IsNew)));
            }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                // Only new references become records; references that came from the model are left
                // out. The query is lazy, so streams are opened when ToList runs below.
                var fileRecords = Value.Where(f => f.IsNew)
                    .Select(ToFileRecord)
                    .Select(r => r.Dictionary);

                // These names match the keys that ToFileRecord adds.
                var headers = new[] { "filename", "data" };
                var set = new RecordSetTrinket(
                    new RecordSetContract(headers),
                    new RecordSetTrinket.SerializableRecordSetTrinketProvider(fileRecords.ToList(), headers));

                return new KeyValuePair<string, Trinket>(model.Target, set);
            }
        }

        public class FileReference
        {
            public bool IsNew { get; set; }

            public string Name { get; set; }

            public Func<Stream> StreamFunc { get; set; }
        }

        public class PickFileEventArgs : EventArgs
        {
            public Func<Stream> StreamFunc { get; set; }

            public string FileName { get; set; }
        }

        private FileReference ToFileReferenceViewModel(FileBox.FileReference fileReferenceModel)
        {
            return new FileReference()
                {
                    Name = fileReferenceModel.Name,
                    StreamFunc = fileReferenceModel.StreamFunc,
                    IsNew = fileReferenceModel.IsNew
                };
        }

        /// <summary>
        /// Calls StreamFunc on every read of Output, so reading Output twice opens each stream
        /// twice. The stream is disposed as soon as OfflineFileTrinket.Create returns, and that
        /// call is given the execution id as a string.
        /// </summary>
        private RecordTrinket ToFileRecord(FileReference fileReference)
        {
            var recordTrinket = new RecordTrinket();
            using (var stream = fileReference.StreamFunc())
            {
                recordTrinket.Add("data", OfflineFileTrinket.Create(stream, this.ExecutionGuid.ToString()));
            }

            recordTrinket.Add("filename", new StringTrinket(fileReference.Name));

            return recordTrinket;
        }

        /// <summary>
        /// Only awaits the task; no busy flag is set here.
        /// </summary>
        private async Task WaitFor(Func<Task> taskFunc)
        {
            await taskFunc();
        }
    }
}
