/*
 * Empty abstract base over MudBlazor's component base that adds no members.
 */
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components;
public abstract class CustomMudComponentBase : MudComponentBase
{
    protected CustomMudComponentBase()
    {
    }
}
