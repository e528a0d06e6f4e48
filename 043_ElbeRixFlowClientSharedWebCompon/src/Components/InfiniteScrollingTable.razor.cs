/*
 * Declares a callback that takes an InfiniteScrollingItemsProviderRequest and asynchronously
 * returns an IMaybe wrapping a sequence of items.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Utilities;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Threading.Tasks;

public delegate Task<IMaybe<IEnumerable<T>>> ItemsProviderRequestDelegate<T>(InfiniteScrollingItemsProviderRequest context);
