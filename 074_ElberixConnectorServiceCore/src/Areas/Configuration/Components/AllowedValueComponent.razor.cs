/*
 * Lets a user view, add and delete the allowed values of one configuration element, keeping a
 * local list in step with the repository. OnParametersSetAsync loads the list. A row click records
 * the value that Delete acts on. Delete and NewAllowedValue each change the local list first, then
 * pass a copy of the whole list to SetAllowedValues and reload the grid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Radzen;
using Radzen.Blazor;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Components
{
    public partial class AllowedValueComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Key for loading and saving allowed values; each parameter set reloads the list for it.
        /// </summary>
        [Parameter]
        public Guid ConfigurationElement { get; set; }

        [Inject]
        public IPartnerSpecificSettingRepository PartnerSpecificSettingRepository { get; set; }

        [Inject]
        public DialogService DialogService { get; set; }

        /// <summary>
        /// Mutated in place by Delete and NewAllowedValue, so it must hold the loaded list before
        /// either runs.
        /// </summary>
        protected System.Collections.Generic.IList<AllowedValue> AllowedValues;
        private RadzenDataGrid<AllowedValue> configurationsGrid;
        private AllowedValue selectedMember;

        private async Task RowSelect(AllowedValue partner)
        {
            // Delete reads this field; until a row is clicked it stays null and Delete does
            // nothing.
            selectedMember = partner;
            await InvokeAsync(StateHasChanged);
        }

        protected override async Task OnParametersSetAsync()
        {
            // Replaced on every parameter set; later saves use whichever source was created last.
            cts = new CancellationTokenSource();

            AllowedValues = await PartnerSpecificSettingRepository.GetAllowedValues(ConfigurationElement, cts.Token);
        }

        protected CancellationTokenSource cts = new();

        private async Task Delete()
        {
            if (selectedMember != null)
            {
                // Confirm yields a nullable bool, so a dialog closed without choosing (null)
                // counts as No.
                if (await DialogService.Confirm("Are you sure you want to delete " + selectedMember.DisplayName + "?", "Confirm", new ConfirmOptions { OkButtonText = "Yes", CancelButtonText = "No" }) == true)
                {
                    AllowedValues.Remove(selectedMember);
                    await PartnerSpecificSettingRepository.SetAllowedValues(ConfigurationElement, AllowedValues.ToList(), cts.Token);
                    // Clearing the selection stops a second Delete from targeting a row already
                    // removed.
                    selectedMember = null;
                    await configurationsGrid.Reload();
                }
            }
        }

        private async Task NewAllowedValue()
        {
            AllowedValue newAllowedValue = new();
            // The dialog receives the empty value to fill in plus the current list under
            // "ExistingValues"; only a true result adds anything.
            if (await DialogService.OpenAsync<NewAllowedValueComponent>("New allowed value",
                    new()
                    {
                        { "NewAllowedValue", newAllowedValue }, { "ExistingValues", this.AllowedValues }
                    }, new DialogOptions { AutoFocusFirstElement = true, ShowClose = false }) == true)
            {
                // Adds the same object that was passed into the dialog.
                AllowedValues.Add(newAllowedValue);
                await PartnerSpecificSettingRepository.SetAllowedValues(ConfigurationElement, AllowedValues.ToList(), cts.Token);
                await configurationsGrid.Reload();
            }
        }

        public void Dispose()
        {
            // Null-conditional guards the case where the field was set to null.
            cts?.Dispose();
        }
    }
}
