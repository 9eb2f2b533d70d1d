using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using CalteMex.Components.Base;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.JSInterop;
namespace CalteMex.Components.Layout
{
    public partial class MustLayoutPopLoader : ComponentBase
    {
    }
}
