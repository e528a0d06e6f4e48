/*
 * Hands out WebTextMeasurer instances that share the text measuring module imported by Setup.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Framework.Util;
using Microsoft.JSInterop;
using Misc;
using Presenter.Execution.Controls.Grid;
using Presenter.Shared.Typography;
using Presenter.ViewModels.Misc;
using System;
using System.Threading.Tasks;

public class WebTextMeasurerProvider : ITextMeasurerProvider
{
    private readonly IJSInProcessRuntime _jsRuntime;

    private IMaybe<IJSObjectReference> _measureTextModule = Actually.No<IJSObjectReference>();

    public WebTextMeasurerProvider(IJSRuntime jSRuntime)
    {
        // The cast throws if the runtime is not in-process.
        _jsRuntime = (IJSInProcessRuntime) jSRuntime;
    }

    public async Task Setup()
    {
        _measureTextModule = await _jsRuntime.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/MeasureText.js");
    }

    public ITextMeasurer GetTextMeasurer(TextMeasurerContext context, GridRowHeight rowHeightMode)
    {
        // The module held at this moment is passed in, so a measurer created before Setup finishes
        // keeps the empty one and reports widths of 0.
        return new WebTextMeasurer(_measureTextModule, context, rowHeightMode); 
    }
}
