/*
 * Renders an IndexHostGlobalCP child listing item cost prices, but only after this component's
 * first render. The first OnAfterRenderAsync sets a flag and asks for another render, and
 * BuildRenderTree then builds the child. The child receives the model type, class name, item id, a
 * false deleted-list flag and two callbacks. The render also captures a reference to the child,
 * which ResetSearchFromIndex uses to reset and reload it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using System.Text.Json;
using CalteMex.Models.ViewPos;
using System.Threading.Tasks;
using CalteMex.Components.Base;


namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexGlobalCP : BasePage
    {

        [Parameter] public EventCallback<string> LoadEditCPData { get; set; }


        [Parameter] public itemcostprice Model { get; set; } = new itemcostprice();
        [Parameter] public string ItemId { get; set; }

        private int pagenoselect = 1;
        private int pagesize = 25;

        private bool _dataLoaded;
        private IndexHostGlobalCP _indexHost;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            if (firstRender)
            {

                // Setting the flag in the first-render pass and rendering again makes the host
                // appear.
                _dataLoaded = true;
                StateHasChanged();




            }
        }

        private async Task ResetSearchFromIndex()
        {
            // _indexHost stays null until the child has been built and its reference captured, so
            // an earlier call only re-renders.
            if (_indexHost is not null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }


        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (_dataLoaded)
            {
                __builder.OpenComponent<CalteMex.Components.GlobalPosSetup.GlobalItem.IndexHostGlobalCP>(0);
                __builder.AddComponentParameter(1, "ModelType", typeof(CalteMex.Models.ViewPos.itemcostprice));
                __builder.AddComponentParameter(2, "ClassName", "itemcostprice");
                __builder.AddComponentParameter(3, "IsDeletedList", false);
                __builder.AddComponentParameter(4, "ItemId", ItemId);
                __builder.AddComponentParameter(5, "LoadEditCPData", LoadEditCPData);
                // Using this component as the receiver makes Blazor re-render it after the
                // callback finishes.
                __builder.AddComponentParameter(6, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // The reference is set only when the child is actually rendered, which first
                // happens on the second render pass.
                __builder.AddComponentReferenceCapture(7, (__value) => { _indexHost = (CalteMex.Components.GlobalPosSetup.GlobalItem.IndexHostGlobalCP)__value; });
                __builder.CloseComponent();
            }
        }
    }
}
