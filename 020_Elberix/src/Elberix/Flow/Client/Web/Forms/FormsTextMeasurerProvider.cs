/*
 * Creates text measurers backed by a JavaScript module loaded in Setup. Setup must finish before
 * measurers are requested. Until it does, the module field holds an empty value, and any measurer
 * created then keeps that empty value, because reassigning the field later does not reach existing
 * measurers.
 */
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;

namespace Elberix.Flow.Client.Web.Forms;

public class FormsTextMeasurerProvider(IJSRuntime jsRuntime) : ITextMeasurerProvider
{
  private IMaybe<IJSObjectReference> _measureTextModule = Actually.No<IJSObjectReference>();

  public async Task Setup()
  {
    _measureTextModule = await jsRuntime.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/MeasureText.js");
  }

  public ITextMeasurer GetTextMeasurer(TextMeasurerContext context, GridRowHeight rowHeightMode)
  {
    return new WebTextMeasurer(_measureTextModule, context, rowHeightMode);
  }
}
