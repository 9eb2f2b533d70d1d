using Microsoft.AspNetCore.Components;

namespace CalteMex.Components.Base
{
    public abstract class BaseLayout : LayoutComponentBase
    {
        [Inject] public LayoutState LayoutState { get; set; }
        [Inject] public NavigationManager Nav { get; set; } = default!;
        [Inject] public IJSRuntime JS { get; set; }
    }
}
