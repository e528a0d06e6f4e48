/*
 * Blazor component code for editing recording options, which are a Yes/No choice and a directory
 * path. Each path change is written to the bound options object and checked for existence on disk.
 * The resulting error text, which is empty when the path is valid, goes to the parent through
 * ErrorMessageChanged. On first render, if recording is already enabled, the stored path is
 * checked the same way, so an existing bad path shows its error without user input.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Logging;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Logging.Components
{
    public partial class SaveToSimletOptionsComponent : ComponentBase
    {

        [Parameter]
        public SimletOptions SimletOptions { get; set; }

        [Parameter]
        public EventCallback<string> ErrorMessageChanged { get; set; }

        public string ErrorMessage { get; set; }

        public bool IsValidPath { get; set; }

        /// <summary>
        /// Two fixed choices that map the display texts Yes and No to true and false.
        /// </summary>
        private List<BoolOption> boolOptions = new()
        {
            new BoolOption
            {
                DisplayText = "Yes",
                Value = true
            },
            new BoolOption
            {
                DisplayText = "No",
                Value = false
            }
        };

        public class BoolOption
        {
            public string DisplayText { get; set; }
            public bool Value { get; set; }
        }


        private async Task ValidateDirectoryPath(ChangeEventArgs e)
        {
            var dir = e.Value?.ToString();
            SimletOptions.SimletRecordingPath = dir;

            // A null or empty path is invalid without touching the disk; otherwise
            // Directory.Exists decides, so a path that names a file gives "Directory does not
            // exist".
            IsValidPath = !string.IsNullOrEmpty(dir) && Directory.Exists(dir);
            
            if (IsValidPath)
            {
                ErrorMessage = string.Empty;
            }
            else
            {
                ErrorMessage = string.IsNullOrEmpty(dir)
                    ? "Directory path is required"
                    : "Directory does not exist";
            }

            await ErrorMessageChanged.InvokeAsync(ErrorMessage);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // StateHasChanged is requested because values set during OnAfterRenderAsync appear
            // only on a later render.
            if (firstRender && SimletOptions.SimletRecordingEnabled)
            {
                ValidateDirectoryPath(new ChangeEventArgs() { Value = SimletOptions.SimletRecordingPath });
                await InvokeAsync(StateHasChanged);
            }

            await base.OnAfterRenderAsync(firstRender);
        }


    }
}
