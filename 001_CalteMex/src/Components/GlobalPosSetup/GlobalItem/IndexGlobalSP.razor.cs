/*
 * Renders the item selling-price list host, IndexHostGlobalSP, only after this component's first
 * render has finished. It passes the host the model type, class name, item id and the parent's
 * edit callback. The first OnAfterRenderAsync sets a flag and re-renders so that the child
 * appears. A captured reference to the child lets ResetSearchFromIndex ask it to reload page 1
 * with 25 rows of non-deleted records.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexGlobalSP : BasePage
    {
        [Parameter]
        public itemsellingprice Model { get; set; } = new itemsellingprice();
        private int pagenoselect = 1;
        private int pagesize = 25;

        [Parameter]
        public EventCallback<string> LoadEditSPData { get; set; }

        [Parameter]
        public string? ItemId { get; set; }

        // Child component reference capture karo
        private IndexHostGlobalSP? _indexHost;

        /// <summary>
        /// False during the first render, so BuildRenderTree emits nothing; it is set once, in the
        /// first OnAfterRenderAsync.
        /// </summary>
        private bool _dataLoaded = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostGlobalSP>(0);
                builder.AddComponentParameter(1, "ModelType", typeof(itemsellingprice));
                builder.AddComponentParameter(2, "ClassName", "itemsellingprice");
                builder.AddComponentParameter(3, "IsDeletedList", false);
                builder.AddComponentParameter(4, "ItemId", ItemId);
                // Rewraps the parent's LoadEditSPData with this component as receiver before
                // handing it to the child.
                builder.AddComponentParameter(5, "LoadEditSPData", EventCallback.Factory.Create<string>(this, LoadEditSPData));
                builder.AddComponentParameter(6, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // _indexHost stays null until the child is instantiated on the second render.
                builder.AddComponentReferenceCapture(7, value => _indexHost = (IndexHostGlobalSP)value);
                builder.CloseComponent();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Renders again so the child appears now.
                _dataLoaded = true; // UI update
                StateHasChanged();
            }
        }
        private async Task ResetSearchFromIndex()
        {
            // If a reset arrives before the child exists, no reload happens and only this
            // component re-renders.
            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(1, 25, false);
            }
            StateHasChanged();
        }
    }
}
