/*
 * Holds a JS runtime supplied after construction; GetJsRuntime returns null until SetJsRuntime is
 * called.
 */
using Microsoft.JSInterop;

namespace Elberix.Flow.Client.Web.Forms;

public class JSRuntimeResolver
{
  private IJSRuntime? _jsRuntime;
  public void SetJsRuntime(IJSRuntime jsRuntime)
  {
    _jsRuntime = jsRuntime;
  }

  public IJSRuntime? GetJsRuntime()
  {
    return _jsRuntime;
  }
}
