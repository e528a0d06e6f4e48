/*
 * Drives an image-picker step that holds one image under Target. CreateAsync shows the image saved
 * in an earlier pass, and ExitAsync requires that a value exists. SaveStateAsync normalises what
 * arrived: a GUID string or raw binary becomes a future pointing at a stored task result, and a
 * record is kept as it is.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class ImagePickerFactory : ControlFactory
    {
        private MultilanguageString prompt = new MultilanguageString();

        public string Target { get; set; }

        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            // Stays null when there is no history value, so the control opens empty.
            byte[] image = null;

            TrinketProxy proxy;
            if (trinkets.TryGetHistoryValue(Target, out proxy))
            {
                var trinket = await proxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                // The earlier value is converted to a binary stream, and its raw bytes are handed
                // to the control.
                image = (byte[])trinket.Convert<BinaryStreamTrinket>().ToNativeType();
            }
            
            var imagePicker = new ElbeRix.Flow.Common.Step.Controls.ImagePicker
            {
                Target = Target,
                Value = image,
            };

            imagePicker.Prompt = await VariableStringEx.ResolveToStringAsync(Prompt.FirstOrEmpty(languageCodes), trinkets, workflowTaskScheduler).ConfigureAwait(false);

            return imagePicker;
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (!trinkets.ContainsKey(Target))
            {
                // Unlike the multi-select file picker, there is no default here; the step cannot
                // be left without an image.
                throw new InvalidOperationException("Missing value.");
            }
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy trinketProxy;
            if (trinkets.TryGetValue(Target, out trinketProxy))
            {
                var newValue = await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
                if (newValue is StringTrinket)
                {
                    // A string is taken as the GUID of a stored result; Guid.Parse throws
                    // FormatException for other text.
                    trinketProxy = new TrinketFuture(Guid.Parse(newValue.ToString()));
                    trinkets[Target] = trinketProxy;
                }
                else if (newValue is RecordTrinket)
                {
                    trinkets[Target] = (TrinketProxy)newValue;
                }
                else if (newValue is BinaryStreamTrinket)
                {
                    // Raw image bytes are wrapped in a record and saved as a task result of the
                    // current execution under a new GUID. Target then holds only a future for that
                    // GUID rather than the bytes.
                    var mockRecord = newValue.Convert<RecordTrinket>();
                    var mockTaskGuid = Guid.NewGuid();
                    var executionId = trinkets.CurrentExecution.ExecutionId;
                    await workflowTaskScheduler.SaveTaskResult(executionId, mockTaskGuid, mockRecord);
                    trinkets[Target] = new TrinketFuture(mockTaskGuid);
                }
                else
                {
                    // Any other value type is rejected.
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
