/*
 * Hosts IndexHostSP for the itemsellingprice model and the given ItemId, but only from the second
 * render on. The first render draws nothing. OnAfterRenderAsync then sets _dataLoaded and renders
 * again. The host receives two callbacks, and a reference to it is kept so ResetSearchFromIndex
 * can send it back to page 1 with 25 rows.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;
using CalteMex.Models;
using CalteMex.Models.ViewPos;

namespace CalteMex.Components.PosSetupPages.Item
{
    public class IndexSP : BasePage
    {
        /// <summary>
        /// Set by the reference capture when the host renders. It stays null until the second
        /// render, which is why ResetSearchFromIndex checks it before use.
        /// </summary>
        private IndexHostSP _indexHost;
        private bool _dataLoaded = false;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (_dataLoaded)
            {
                // The numbers 0 to 7 are sequence numbers Blazor uses to match frames between
                // renders, so each call site must keep its number.
                __builder.OpenComponent<IndexHostSP>(0);
                __builder.AddComponentParameter(1, "ModelType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Type>(typeof(itemsellingprice)));
                __builder.AddComponentParameter(2, "ClassName", (object)"itemsellingprice");
                __builder.AddComponentParameter(3, "IsDeletedList", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder.AddComponentParameter(4, "ItemId", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ItemId));
                // The parent's LoadEditSPData callback is wrapped with this component as receiver,
                // so an edit request raised by the host is passed straight up to the parent.
                __builder.AddComponentParameter(5, "LoadEditSPData", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, this.LoadEditSPData)));
                __builder.AddComponentParameter(6, "ResetSearchFromIndex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new global::System.Func<System.Threading.Tasks.Task>(this.ResetSearchFromIndex))));
                __builder.AddComponentReferenceCapture(7, __value => _indexHost = (IndexHostSP)__value);
                __builder.CloseComponent();
            }
        }

        [Parameter] public itemsellingprice Model { get; set; } = new();
        [Parameter] public EventCallback<string> LoadEditSPData { get; set; }
        [Parameter] public string ItemId { get; set; }

        int pagenoselect = 1;
        int pagesize = 25;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Renders again so the host appears now.
            if (firstRender) { _dataLoaded = true; StateHasChanged(); }
        }

        private async Task ResetSearchFromIndex()
        {
            // These arguments match this page's starting paging of page 1 and 25 rows per page.
            if (_indexHost != null) { await _indexHost.ResetAndReload(1, 25, false); }
            StateHasChanged();
        }
    }
}
