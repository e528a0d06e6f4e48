/*
 * Lists a caller-supplied collection of custom client authentication entries in a Syncfusion grid
 * and lets the user add, edit, enable or disable, reprioritise and delete them. The parent hands
 * in the list through Authentications, and additions and removals are made directly on that same
 * list object. Selecting a row stores it in selectedRowItem and re-renders, which makes a card
 * with Enabled and Priority inputs and Edit and Delete buttons appear below the grid. Adding and
 * editing both open a Radzen dialog hosting CustomClientAuthentication. After each accepted change
 * the grid is refreshed and the component re-renders, so the grid and card reflect the new state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Radzen;
using System.Threading.Tasks;
using Syncfusion.Blazor.Grids;
using System.Collections.Generic;
using Elberix.Connector.Shared.Configuration.Model.Authentication;
using Syncfusion.Blazor.Cards;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Components;

#pragma warning disable CS1591
public class CustomClientAuthentications : ComponentBase
{
    /// <summary>
    /// Set by the grid's reference callback when the grid renders. The handlers below dereference
    /// it with ! and run only from buttons on the rendered page, by which time the grid has
    /// rendered and this field is set.
    /// </summary>
    private SfGrid<CustomClientAuthenticationBase>? grid;

    /// <summary>
    /// Row most recently picked in the grid, or null before any selection and after a delete. The
    /// details card renders only while this is non-null, and Edit and Delete act on this item.
    /// </summary>
    private CustomClientAuthenticationBase? selectedRowItem;

    /// <summary>
    /// Radzen dialog service used for the add and edit dialogs and for the delete confirmation;
    /// null! only quiets the nullable warning until injection assigns it.
    /// </summary>
    [Microsoft.AspNetCore.Components.Inject]
    private DialogService DialogService { get; set; } = null!;

    /// <summary>
    /// The list shown in the grid; the add and delete handlers change it in place. While it is null
    /// the component renders only a loading message.
    /// </summary>
    [Parameter]
    public List<CustomClientAuthenticationBase> Authentications { get; set; } = null!;

    /// <summary>
    /// Forwarded unchanged to every dialog under the same name; this component does not read it for
    /// anything else.
    /// </summary>
    [Parameter]
    public bool EnableClientCredentials { get; set; } = false;

    /// <summary>
    /// Stores the clicked row's data and re-renders through InvokeAsync so the details card appears
    /// for that item.
    /// </summary>
    private async Task RowSelect(RowSelectEventArgs<CustomClientAuthenticationBase> selected)
    {
        selectedRowItem = selected.Data;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Hands the selected item itself to the dialog as Item, and the list is not modified here. It
    /// is reachable only from the card's Edit button, and that button renders only while
    /// selectedRowItem is set, so the ! holds.
    /// </summary>
    private async Task EditSelectedItem()
    {
        var dialogResult = await DialogService.OpenAsync<CustomClientAuthentication>("Edit", new Dictionary<string, object>() {
            { "Item", selectedRowItem! },
            { "IsShownInDialog", true },
            { "EnableClientCredentials", EnableClientCredentials }
        },
        new DialogOptions
        {
            AutoFocusFirstElement = true,
            ShowClose = false
        });

        // OpenAsync yields a dynamic result; comparing with true treats both false and null
        // (closed without a result) as cancel, and then no refresh happens.
        if(dialogResult == true)
        {
            await grid!.Refresh();
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task AddNewCustomClientAuthentication()
    {
        // The new item is built before the dialog opens and given to it as Item. It reaches the
        // list only if the dialog returns true, so a cancelled dialog leaves the list unchanged.
        // ClientType starts as Designer.
        var newItem = new ClientTypeBased() { ClientType = "Designer" };

        var dialogResult = await DialogService.OpenAsync<CustomClientAuthentication>("New test bench setup", new Dictionary<string, object>() {
            { "Item", newItem },
            { "IsShownInDialog", true },
            { "EnableClientCredentials", EnableClientCredentials }
        },
        new DialogOptions
        {
            AutoFocusFirstElement = false,
            ShowClose = false
        });

        if(dialogResult == true)
        {
            // Adding before the refresh lets the grid reread a list that already holds the new
            // row; StateHasChanged then re-renders the rest of the component.
            Authentications!.Add(newItem);
            await grid!.Refresh();
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task AddNewCustomClientAuthenticationForMachineUser()
    {
        // Same flow as the test bench case, but with a UserBased item, which the Kind column shows
        // as a machine user with its Username.
        var newItem = new UserBased();

        var dialogResult = await DialogService.OpenAsync<CustomClientAuthentication>("New machine user setup", new Dictionary<string, object>() {
            { "Item", newItem },
            { "IsShownInDialog", true },
            { "EnableClientCredentials", EnableClientCredentials }
        },
        new DialogOptions
        {
            AutoFocusFirstElement = false,
            ShowClose = false
        });

        if(dialogResult == true)
        {
            Authentications!.Add(newItem);
            await grid!.Refresh();
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task DeleteItem()
    {
        // Confirm can yield true, false or null. Any answer other than true, including closing the
        // dialog, returns early and deletes nothing.
        var result = await DialogService.Confirm("Are you sure you want to delete " + selectedRowItem!.Name + "?", "Confirm", new ConfirmOptions() { OkButtonText = "Yes", CancelButtonText = "No" });
        if(result != true)
        {
            return;
        }
        // Remove drops the first element equal to the selected item and leaves the list unchanged
        // if none matches. Clearing the selection afterwards hides the card, which would otherwise
        // keep editing the removed item.
        Authentications!.Remove(selectedRowItem!);
        selectedRowItem = null;

        await grid!.Refresh();
        await InvokeAsync(StateHasChanged);
    }
    
    /// <summary>
    /// Renders a loading line until Authentications is set, then the two add buttons, the grid and,
    /// only when a row is selected, the details card. The integer passed with each builder call is
    /// a fixed sequence number that Blazor uses to match frames between renders, so each call site
    /// needs its own constant value.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if(Authentications is null)
        {
            __builder.AddMarkupContent(0, "<em>loading...</em>");
            return;
        }


        // Opens the add dialog for a new ClientTypeBased item through
        // AddNewCustomClientAuthentication.
        __builder.OpenComponent<Radzen.Blazor.RadzenButton>(1);
        __builder.AddComponentParameter(2, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddNewCustomClientAuthentication)));
        __builder.AddComponentParameter(3, "Text", "Add new configuration for test bench");
        __builder.AddComponentParameter(4, "Icon", "add_circle_outline");
        __builder.AddComponentParameter(5, "ButtonStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Radzen.ButtonStyle>(Radzen.ButtonStyle.Light));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n    ");
        // Opens the add dialog for a new UserBased item through
        // AddNewCustomClientAuthenticationForMachineUser.
        __builder.OpenComponent<Radzen.Blazor.RadzenButton>(7);
        __builder.AddComponentParameter(8, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddNewCustomClientAuthenticationForMachineUser)));
        __builder.AddComponentParameter(9, "Text", "Add new configuration for a machine user");
        __builder.AddComponentParameter(10, "Icon", "add_circle_outline");
        __builder.AddComponentParameter(11, "ButtonStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Radzen.ButtonStyle>(Radzen.ButtonStyle.Light));
        __builder.CloseComponent();
        __builder.AddMarkupContent(12, "<br>\r\n    <br>\r\n    ");
        // Builds the grid over Authentications with a row selection event, pager settings and five
        // columns. The final callback stores the grid instance so the handlers can call Refresh on
        // it.
        __Blazor.Elberix.Connector.Service.Core.Areas.Configuration.Components.CustomClientAuthentications.TypeInference.CreateSfGrid_0<Elberix.Connector.Service.Core.Areas.Configuration.Model.CustomClientAuthenticationBase>(__builder, 13, 14, 
           Authentications
        , 15, 
          true
        , 16, 
           GridLine.Default
        , 17, 
          false
        , 18, 
         true
        , 19, "100%", 20, 
          true
        , 21, 
          true
        , 22, 
          true
        , 23, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Routes the grid's RowSelected event to RowSelect; this is the only place
            // selectedRowItem gets set to a row.
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<Elberix.Connector.Service.Core.Areas.Configuration.Model.CustomClientAuthenticationBase>>(24);
            __builder2.AddComponentParameter(25, "RowSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Grids.RowSelectEventArgs<Elberix.Connector.Service.Core.Areas.Configuration.Model.CustomClientAuthenticationBase>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RowSelectEventArgs<Elberix.Connector.Service.Core.Areas.Configuration.Model.CustomClientAuthenticationBase>>(this, RowSelect)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\r\n        ");
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(27);
            __builder2.AddComponentParameter(28, "PageCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                     10
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(29, "\r\n        ");
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(30);
            __builder2.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(32);
                __builder3.AddComponentParameter(33, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Name"));
                __builder3.AddComponentParameter(34, "HeaderText", "Name");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(35, "\r\n            ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(36);
                // The Priority column shows the Order field, the same value the numeric box in the
                // card edits.
                __builder3.AddComponentParameter(37, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Order"));
                __builder3.AddComponentParameter(38, "HeaderText", "Priority");
                __builder3.AddComponentParameter(39, "AutoFit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(40, "\r\n            ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(41);
                // The Kind and Authorization columns both bind ClientAuthenticationInternal but
                // show text produced by their templates, so filtering, grouping and sorting are
                // turned off for them.
                __builder3.AddComponentParameter(42, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("ClientAuthenticationInternal"));
                __builder3.AddComponentParameter(43, "HeaderText", "Kind");
                __builder3.AddComponentParameter(44, "AutoFit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(45, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddComponentParameter(46, "AllowGrouping", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddComponentParameter(47, "AllowSorting", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddAttribute(48, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        // context arrives as object, and the as cast gives null for any other
                        // type. Only a UserBased item gets its Username shown: one with Username
                        // svc reads Machine user bench (svc), while a ClientTypeBased item or a
                        // null reads Test bench.
                        var item = context as CustomClientAuthenticationBase;

                        if(item is UserBased user)
                        {
                            __builder4.AddContent(49, "Machine user bench (" + user.Username + ")");
                        }
                        else
                        {
                            __builder4.AddContent(50, "Test bench");
                        }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(51, "\r\n            ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(52);
                __builder3.AddComponentParameter(53, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("ClientAuthenticationInternal"));
                __builder3.AddComponentParameter(54, "HeaderText", "Authorization");
                __builder3.AddComponentParameter(55, "AutoFit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(56, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddComponentParameter(57, "AllowGrouping", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddComponentParameter(58, "AllowSorting", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddAttribute(59, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as CustomClientAuthenticationBase;

                        // Matches on the runtime type of ClientAuthentication: a
                        // BasicAuthentication instance shows Basic, and so on. A type not listed
                        // here, or a null value, falls to default and leaves the cell empty.
                        switch(item!.ClientAuthentication)
                        {
                            case BasicAuthentication basic:
                                __builder4.AddContent(60, "Basic");
                                break;
                            case ClientCredentials client:
                                __builder4.AddContent(61, "Client credentials");
                                break;
                            case NoAuthentication none:
                                __builder4.AddContent(62, "None");
                                break;
                            case PasswordCredentials password:
                                __builder4.AddContent(63, "Password credentials");
                                break;
                            default:
                                break;
                        }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(64, "\r\n            ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(65);
                // The Enabled column shows IsEnabled, which the card's checkbox changes; that
                // checkbox refreshes the grid so this column catches up.
                __builder3.AddComponentParameter(66, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("IsEnabled"));
                __builder3.AddComponentParameter(67, "HeaderText", "Enabled");
                __builder3.AddComponentParameter(68, "AutoFit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }), 69, (System.Action<Syncfusion.Blazor.Grids.SfGrid<Elberix.Connector.Service.Core.Areas.Configuration.Model.CustomClientAuthenticationBase>>)((__value) => {
                    // Runs when the grid renders and keeps its instance in grid for the add, edit,
                    // delete and input handlers.
                    grid = __value;
        }
        ));
        __builder.AddMarkupContent(70, "<br>");
      
        // The card is rendered only while a row is selected; DeleteItem clears the selection,
        // which removes the card on the next render.
        if (selectedRowItem is not null)
        {
        __builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(71);
        __builder.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(73);
            __builder2.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddMarkupContent(75, "<label>Enabled</label>\r\n                <br>\r\n                ");
                // Two-way binds the checkbox to selectedRowItem.IsEnabled: the ValueChanged
                // callback writes the new value into the item, and the expression points at the
                // same property. The separate change callback refreshes the grid so the Enabled
                // column shows the new value.
                __Blazor.Elberix.Connector.Service.Core.Areas.Configuration.Components.CustomClientAuthentications.TypeInference.CreateSfCheckBox_1<bool>(__builder3, 76, 77, 
                                                                  Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => grid!.Refresh())
                , 78, 
                                                         selectedRowItem.IsEnabled
                , 79, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => selectedRowItem.IsEnabled = __value, selectedRowItem.IsEnabled))
                , 80, () => selectedRowItem.IsEnabled
                );
                __builder3.AddMarkupContent(81, "\r\n                <br>    \r\n                ");
                __builder3.AddMarkupContent(82, "<label>Priority</label>\r\n                ");
                // Same binding pattern for Order: each new value is written into
                // selectedRowItem.Order, and onchange refreshes the grid so the Priority column
                // reflects the new number.
                __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<System.Int32>>(83);
                __builder3.AddComponentParameter(84, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => grid!.Refresh()));
                __builder3.AddComponentParameter(85, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(
                              selectedRowItem.Order
                ));
                __builder3.AddComponentParameter(86, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => selectedRowItem.Order = __value, selectedRowItem.Order))));
                __builder3.AddComponentParameter(87, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Int32>>>(() => selectedRowItem.Order));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(88, "           <br>\r\n\r\n\r\n                <br>\r\n                ");
                __builder3.OpenComponent<Radzen.Blazor.RadzenButton>(89);
                __builder3.AddComponentParameter(90, "ButtonStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Radzen.ButtonStyle>(Radzen.ButtonStyle.Light));
                __builder3.AddComponentParameter(91, "Icon", "edit");
                __builder3.AddComponentParameter(92, "Class", "m-1");
                // Edit opens the dialog for the selected item through EditSelectedItem.
                __builder3.AddComponentParameter(93, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, EditSelectedItem)));
                __builder3.AddComponentParameter(94, "Text", "Edit");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(95, "\r\n\r\n                ");
                __builder3.OpenComponent<Radzen.Blazor.RadzenButton>(96);
                __builder3.AddComponentParameter(97, "ButtonStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Radzen.ButtonStyle>(Radzen.ButtonStyle.Danger));
                __builder3.AddComponentParameter(98, "Icon", "delete");
                __builder3.AddComponentParameter(99, "Class", "m-1");
                // Delete runs DeleteItem, which asks for confirmation before removing the selected
                // item from Authentications.
                __builder3.AddComponentParameter(100, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DeleteItem)));
                __builder3.AddComponentParameter(101, "Text", "Delete");
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        }
    }

    private List<CustomItem> items = new List<CustomItem>()
    {
        new CustomItem()
        {
            Name = "Test bench",
        },
        new CustomItem()
        {
            Name = "User based",
        }
    };

    class CustomItem
    {
        public string? Name { get; set; }
    }
}
#pragma warning restore CS1591
