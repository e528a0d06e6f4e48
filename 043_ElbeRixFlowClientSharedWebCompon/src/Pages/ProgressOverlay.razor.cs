/*
 * Shows a busy overlay whose spinner and optional message appear only after a configurable delay.
 * Setting IsBusy to true records the start time and, if the delay has not yet passed, starts a 100
 * ms timer. Each tick checks ShouldDisplay; once it is true, the tick stops the timer and triggers
 * a re-render. Until then the overlay is already visible but transparent and empty.
 */
using System;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages
{
    public class ProgressOverlay : ComponentBase
    {
        private int _displayDelay = 0;
        private bool _isBusy = false;
        private DateTime _displayed = DateTime.Now;
        /// <summary>
        /// Ticks every 100 ms rather than once, because ShouldDisplay is re-evaluated against the
        /// clock on each tick. Its handler is attached in OnInitialized.
        /// </summary>
        private System.Timers.Timer _timer = new(100);

        [Parameter]
        public IMaybe<string> LoadingMessage { get; set; } = No<string>();

        [Parameter]
        public int ZIndexValue { get; set; } = 1601; //seems to be the best solution thus far for when popups and other components covered the loading overlay: && also ZINDEX EDIT for the loading page

        [Parameter]
        public bool Dimmed { get; set; } = true;

        [Parameter]
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Only a false-to-true change resets the start time, so Blazor reassigning true on
                // each parent render does not restart the delay.
                if (value && !_isBusy)
                {
                    _displayed = DateTime.Now;
                    if (ShouldDisplay == false) //If it should already be displaying, then don't bother building a timer.
                    {
                        _timer.Start();
                    }
                }
                else if (!value && _isBusy)
                {
                    _timer.Stop();
                }
                _isBusy = value;
            }
        }

        [Parameter]
        public int DisplayDelay
        {
            get => _displayDelay;
            set
            {
                _displayDelay = value;
                // When idle, the start time is simply refreshed. When busy, IsBusy may have been
                // assigned first under the old delay and skipped the timer; this branch starts it
                // once the new delay means the overlay must still wait.
                if (!_isBusy)
                {
                    _displayed = DateTime.Now;
                }
                else if (ShouldDisplay == false)
                {
                    _timer.Start();
                }
            }
        }

        private bool IsDimmed => ShouldDisplay && Dimmed;

        private string TextStyling => Dimmed ? "color: #f3f3f3; overflow-wrap: break-word" : "color: #333333; overflow-wrap: break-word";

        private bool ShouldDisplay
        {
            get
            {
                // A delay of 0 shows immediately. Otherwise, with DisplayDelay 500 and busy since
                // t0, this becomes true only once the clock is strictly past t0 plus 500 ms.
                return DisplayDelay == 0 || DateTime.Now.CompareTo(_displayed.AddMilliseconds(DisplayDelay)) > 0;
            }
        }

        private string BackgroundColor
        {
            get
            {
                if (ShouldDisplay)
                {
                    // Dimmed overlays get their dark background from DarkBackground. Undimmed ones
                    // get an opaque light background, which is why TextStyling switches to dark
                    // text.
                    return Dimmed ? "" : "background-color: #f3f3f3ff";
                }
                else
                {
                    return "background-color: none !important";
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudOverlay>(0);
            builder.AddComponentParameter(1, "ZIndex", ZIndexValue);
            builder.AddComponentParameter(2, "Visible", IsBusy);
            builder.AddComponentParameter(3, "DarkBackground", IsDimmed);
            builder.AddComponentParameter(4, "Style", BackgroundColor);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(overlayBuilder =>
            {
                if (!ShouldDisplay) return;

                overlayBuilder.AddMarkupContent(6, "<div style=\"text-align: center\"><div class=\"progressLoadingRing\"><div></div>\r\n                <div></div>\r\n                <div></div>\r\n                <div></div></div></div>");

                // The message block is skipped when no message is set or it is blank.
                if (LoadingMessage.TryGetValue(out var message) && !string.IsNullOrWhiteSpace(message))
                {
                    overlayBuilder.OpenElement(7, "div");
                    overlayBuilder.AddAttribute(8, "style", "text-align: center; margin-top: 8px; max-width: 80vw");
                    overlayBuilder.OpenComponent<MudText>(9);
                    overlayBuilder.AddComponentParameter(10, "Typo", Typo.h6);
                    overlayBuilder.AddComponentParameter(11, "Style", TextStyling);
                    overlayBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(13, message)));
                    overlayBuilder.CloseComponent();
                    overlayBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            _timer.Elapsed += TimerOnElapsed;
            _timer.AutoReset = true;
        }

        private void TimerOnElapsed(System.Object sender, ElapsedEventArgs e)
        {
            if (ShouldDisplay == false) return;
            _timer.Stop();
            // The timer's Elapsed event is raised outside the renderer's context, so the re-render
            // goes through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }
    }
}
