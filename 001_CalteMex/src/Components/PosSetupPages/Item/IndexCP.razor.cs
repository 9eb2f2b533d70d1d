using PelmeNia;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace CalteMex.Components.PosSetupPages.Item
{
    /// <summary>
    /// Hosts an IndexHostCP list for one item, passing its ItemId down and relaying the child's
    /// edit and reset callbacks.
    /// </summary>
    public class IndexCP : Base.BasePage
    {

        [Parameter]
        public CalteMex.Models.ViewPos.itemcostprice Model { get; set; } = new CalteMex.Models.ViewPos.itemcostprice();

        [Parameter]
        public EventCallback<string> LoadEditCPData { get; set; }

        [Parameter]
        public string ItemId { get; set; }


        private int pagenoselect = 1;
        private int pagesize = 25;

        private IndexHostCP _indexHost;

        private bool _dataLoaded = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until the flag is set, so the first render pass is empty.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostCP>(0);
                builder.AddComponentParameter(1, "ModelType", typeof(CalteMex.Models.ViewPos.itemcostprice));
                builder.AddComponentParameter(2, "ClassName", "itemcostprice");
                builder.AddComponentParameter(3, "IsDeletedList", false);
                builder.AddComponentParameter(4, "ItemId", ItemId);
                // Wrapping the parent's callback with this component as receiver lets the
                // component re-render after the child invokes it.
                builder.AddComponentParameter(5, "LoadEditCPData", EventCallback.Factory.Create<string>(this, LoadEditCPData));
                builder.AddComponentParameter(6, "ResetSearchFromIndex", EventCallback.Factory.Create(this, new Func<Task>(ResetSearchFromIndex)));
                // Holds the child instance for ResetSearchFromIndex; it stays null until the
                // second render adds the child.
                builder.AddComponentReferenceCapture(7, value => _indexHost = (IndexHostCP)value);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The flag is set after the first render, and rendering again makes the list appear.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                // Needed because changing the flag alone does not re-render.
                StateHasChanged();
            }
        }
        /// <summary>
        /// Called by the child; it resets the list to page 1 with 25 rows, then re-renders this
        /// component.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            // The null check covers a call that arrives before the child exists.
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);

            StateHasChanged();
        }


    }
}
