/*
 * Renders one file of a file gallery as an outlined card: a type icon and the file name on the
 * left, optional edit and delete buttons on the right, and a spinner overlay while the model
 * reports a download. Each user action first calls ControlFocused and then runs a view model
 * command: a click on the card runs PreviewCommand, and the buttons run EditCommand and
 * DeleteCommand. The icon box can take keyboard focus, and Enter on it is handed to a JavaScript
 * function by that element's id. Nothing renders until the base class supplies a view model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls
{
    public class FileGalleryFileControl : BaseControl<FileGalleryFileViewModel>
    {
        /// <summary>
        /// Inner SVG markup strings passed as the Icon value of MudIconButton and MudIcon; EditIcon
        /// and DeleteIcon go on the buttons, and Icon picks ImageIcon or DocumentIcon for each
        /// file.
        /// </summary>
        private const string EditIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 17.46v3.04c0 .28.22.5.5.5h3.04c.13 0 .26-.05.35-.15L17.81 9.94l-3.75-3.75L3.15 17.1c-.1.1-.15.22-.15.36zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>";
        private const string ImageIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m0-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-4.86 8.86l-3 3.87L9 13.14 6 17h12l-3.86-5.14z\"/>";
        private const string DocumentIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8 16h8v2H8zm0-4h8v2H8zm6-10H6c-1.1 0-2 .9-2 2v16c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6zm4 18H6V4h7v5h5v11z\"/>";

        [Inject] private IJSRuntime Js { get; set; }
        /// <summary>
        /// Per-instance id for the focusable icon box, made unique with a new Guid so several file
        /// cards on one page don't share an id; HandleKeyDown passes it to JavaScript to locate
        /// that element.
        /// </summary>
        private readonly string _elementId = "cameraFileSelection-" + Guid.NewGuid().ToShortGuid();

        /// <summary>
        /// Sequence numbers are constants tied to each source position, which the Blazor diff
        /// relies on. This method uses 0 to 13 and 45 to 53, and BuildContent uses 14 to 44 in
        /// between, so no number repeats.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no view model yet, the component renders nothing rather than an empty card.
            if (!TryGetViewModel(out FileGalleryFileViewModel model))
            {
                return;
            }

            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Outlined", true);
            builder.AddComponentParameter(2, "Style", "box-shadow: 0 0.1px 0 0.1px !important");
            builder.AddComponentParameter(3, "Class", "fileGalleryFileControlItem");
            // The handler closes over the model read during this render, so a click runs the
            // preview command of the model that was shown at that time.
            builder.AddComponentParameter(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CardClicked(model)));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudCard>(6);
                paper.AddComponentParameter(7, "Style", CardStyle(model));
                paper.AddComponentParameter(8, "Class", "fileGalleryFileContainer");
                paper.AddAttribute(9, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardContent>(10);
                    card.AddComponentParameter(11, "Style", "height: 50px;");
                    card.AddComponentParameter(12, "Class", "content-container");
                    card.AddAttribute(13, "ChildContent", (RenderFragment)(content => BuildContent(content, model)));
                    card.CloseComponent();

                    card.AddMarkupContent(45, "\r\n            ");
                    card.OpenComponent<MudOverlay>(46);
                    // The overlay and its indeterminate spinner cover the card only while
                    // IsDownloading is true; CardStyle also switches the cursor to default for the
                    // same state.
                    card.AddComponentParameter(47, "Visible", model.IsDownloading);
                    card.AddComponentParameter(48, "DarkBackground", true);
                    card.AddComponentParameter(49, "Absolute", true);
                    card.AddAttribute(50, "ChildContent", (RenderFragment)(overlay =>
                    {
                        overlay.OpenComponent<MudProgressCircular>(51);
                        overlay.AddComponentParameter(52, "Color", Color.Primary);
                        overlay.AddComponentParameter(53, "Indeterminate", true);
                        overlay.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the card body: a left block with the focusable icon box and the file name, and a
        /// right block with the edit button when IsAnnotationEditable is true and the delete button
        /// when IsDeletable is true. If both flags are false, the right block is an empty div.
        /// </summary>
        private void BuildContent(RenderTreeBuilder content, FileGalleryFileViewModel model)
        {
            content.OpenElement(14, "div");
            content.AddAttribute(15, "class", "left-content");

            content.OpenElement(16, "div");
            content.AddAttribute(17, "class", "fileGalleryFileIcon blueColor");
            content.AddAttribute(18, "id", _elementId);
            // tabindex 0 puts the icon box in the tab order, so its keydown handler can fire.
            content.AddAttribute(19, "tabindex", "0");
            content.AddAttribute(20, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            content.OpenComponent<MudIcon>(21);
            content.AddComponentParameter(22, "Icon", Icon(model));
            content.AddComponentParameter(23, "Color", Color.Inherit);
            content.CloseComponent();
            content.CloseElement();

            content.AddMarkupContent(24, "\r\n                    ");
            content.OpenComponent<MudText>(25);
            content.AddComponentParameter(26, "Typo", Typo.body2);
            content.AddComponentParameter(27, "Class", "fileGalleryFileName");
            content.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, model.Name)));
            content.CloseComponent();
            content.CloseElement();

            content.AddMarkupContent(30, "\r\n\r\n                ");
            content.OpenElement(31, "div");
            content.AddAttribute(32, "class", "right-content");
            if (model.IsAnnotationEditable)
            {
                content.OpenElement(33, "div");
                content.AddAttribute(34, "class", "fileGalleryFileEditButton");
                content.OpenComponent<MudIconButton>(35);
                content.AddComponentParameter(36, "Icon", EditIcon);
                content.AddComponentParameter(37, "Edge", Edge.Start);
                content.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditClick(model)));
                content.CloseComponent();
                content.CloseElement();
            }
            if (model.IsDeletable)
            {
                content.OpenElement(39, "div");
                content.AddAttribute(40, "class", "fileGalleryFileDeleteButton");
                content.OpenComponent<MudIconButton>(41);
                content.AddComponentParameter(42, "Icon", DeleteIcon);
                content.AddComponentParameter(43, "Edge", Edge.Start);
                content.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteClick(model)));
                content.CloseComponent();
                content.CloseElement();
            }
            content.CloseElement();
        }

        /// <summary>
        /// Image files get the image icon; every other FileType value falls back to the document
        /// icon.
        /// </summary>
        private string Icon(FileGalleryFileViewModel model)
        {
            return model.FileType == FileGalleryFileType.Image ? ImageIcon : DocumentIcon;
        }

        /// <summary>
        /// Returns "cursor: pointer;" normally and "cursor: default;" while IsDownloading is true.
        /// </summary>
        private string CardStyle(FileGalleryFileViewModel model)
        {
            return "cursor: " + MousePointer(model) + ";";
        }

        private string MousePointer(FileGalleryFileViewModel model)
        {
            return model.IsDownloading ? "default" : "pointer";
        }

        /// <summary>
        /// Marks this control focused, then runs the preview command with a null parameter; the
        /// delete and edit handlers follow the same two-step order.
        /// </summary>
        private void CardClicked(FileGalleryFileViewModel model)
        {
            ControlFocused();
            model.PreviewCommand.Execute(null);
        }

        /// <summary>
        /// Ignores auto-repeated keydown events, so holding Enter acts once. On Enter it invokes
        /// the JavaScript function onClickElement with this card's icon id and awaits the call.
        /// Other keys do nothing.
        /// </summary>
        private async Task HandleKeyDown(KeyboardEventArgs args)
        {
            if (args.Repeat)
            {
                return;
            }

            if (args.Key == "Enter")
            {
                await Js.InvokeVoidAsync("onClickElement", _elementId);
            }
        }

        private void OnDeleteClick(FileGalleryFileViewModel model)
        {
            ControlFocused();
            model.DeleteCommand.Execute(null);
        }

        private void OnEditClick(FileGalleryFileViewModel model)
        {
            ControlFocused();
            model.EditCommand.Execute(null);
        }
    }
}
