using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using CalteMex.Components.Base;
using Microsoft.JSInterop;
namespace CalteMex.Components.Layout
{
    public partial class MustLayoutPopLoader : ComponentBase
    {
    }
}
