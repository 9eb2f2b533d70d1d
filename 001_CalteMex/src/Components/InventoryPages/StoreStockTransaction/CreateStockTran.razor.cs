using System.Net.Http.Json;
using System.Text.Json;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.InventoryPages.StoreStockTransaction
{
    /// <summary>
    /// Entry of a stock transaction of one type (TranTypeId): the type's settings pick the fields of
    /// the form (CreateOrEditSkTn); a save posts the entry, whose stock the API adds to or takes from
    /// the store(s). Beside the form: the saved entry, and the chosen item with its stock per store.
    /// </summary>
    [Route("/createstocktran/{ClassName}/{CompId}/{TranTypeId}/{TranTypeName}")]
    public class CreateStockTran : BasePage
    {
        [Parameter] public string ClassName { get; set; } = string.Empty;
        [Parameter] public string TranTypeId { get; set; }
        [Parameter] public string TranTypeName { get; set; }

        private storestocktrantype TranTypeData;
        private string _loadedTypeId;
        private storestocktran Model = new();
        private storestocktran SavedModel;
        private item ItemDetailModel;
        private List<CsInventory> ItemInvList;
        private CreateOrEditSkTn _form;
        private bool _rendered;

        private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.AddContent(6, "Add ");
            builder.AddContent(7, TranTypeName);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "id", "AllEntriesBtn");
            builder.AddAttribute(12, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(13, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexstocktran/{ClassName}/{comp.Id}/{TranTypeId}/{TranTypeName}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(15, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "FxWhFl35 PlFmCt1 Br1 CrBrTe BrRs5 Pg10");
            if (TranTypeData != null)
            {
                builder.OpenComponent<CreateOrEditSkTn>(20);
                builder.AddComponentParameter(21, "Model", Model);
                builder.AddComponentParameter(22, "TranTypeData", TranTypeData);
                builder.AddComponentParameter(23, "TranTypeName", TranTypeName);
                builder.AddComponentParameter(24, "IsJsReady", _rendered);
                builder.AddComponentParameter(25, "OnSave", EventCallback.Factory.Create<storestocktran>(this, Save));
                builder.AddComponentParameter(26, "ItemCodeSearch", EventCallback.Factory.Create<List<item>>(this, ItemCodeSearchDetail));
                builder.AddComponentParameter(27, "LoadItemDetail", EventCallback.Factory.Create<item>(this, LoadItemDetail));
                builder.AddComponentParameter(28, "LoadItemInventory", EventCallback.Factory.Create<List<CsInventory>>(this, LoadItemInventory));
                builder.AddComponentReferenceCapture(29, value => _form = (CreateOrEditSkTn)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(30, "<span>Loading...</span>");
            }
            builder.CloseElement();

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "FxWhFl64 PlFmCt2");
            builder.AddMarkupContent(33, "<div id=\"TabSkTnCr\"><div id=\"TabSkTnLk\" class=\"BrTp1 BrLt1 BrRt1 CrBrTe\"><div style=\"padding:5px 7px;\">Detail</div><div style=\"padding:5px 7px;\">Item</div></div></div>");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "id", "TabSkTnCt");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "id", "TabSkTnCt0");
            builder.AddAttribute(38, "class", "Br1 CrBrTe BrRs5 Pg10");
            if (SavedModel != null)
            {
                builder.OpenComponent<GenericDetail<storestocktran>>(39);
                builder.AddComponentParameter(40, "DetailModel", SavedModel);
                builder.AddComponentParameter(41, "ShowBtnDiv", false);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(42, "<div class=\"CrGy Ft12 Pg10\">The saved entry shows here.</div>");
            }
            builder.CloseElement();
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "id", "TabSkTnCt1");
            builder.AddAttribute(45, "class", "Br1 CrBrTe BrRs5 Pg10");
            if (ItemDetailModel != null)
            {
                builder.OpenComponent<GenericDetail<item>>(46);
                builder.AddComponentParameter(47, "DetailModel", ItemDetailModel);
                builder.AddComponentParameter(48, "ShowBtnDiv", false);
                builder.CloseComponent();
            }
            if (ItemInvList != null)
            {
                builder.OpenComponent<ItemInventory>(49);
                builder.AddComponentParameter(50, "Model", ItemInvList);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _rendered = true;
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    ["Id"] = "TabSkTn",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 20,
                    ["NavLinkHeightPx"] = 35,
                });
                StateHasChanged();
            }
        }

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InvokeAsync(LoadTranType);
        }

        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();
            if (AuthReady && _loadedTypeId != TranTypeId)
                await LoadTranType();
        }

        /// <summary>
        /// The type's settings, and a blank entry of that type for the route's company.
        /// </summary>
        private async Task LoadTranType()
        {
            if (_loadedTypeId == TranTypeId)
                return;
            _loadedTypeId = TranTypeId;
            var client = await ApiFactory.CreateClient(GetApiName("storestocktrantype"));
            var response = await client.GetAsync($"storestocktrantype/Details/{TranTypeId}/{CompId}");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            TranTypeData = await response.Content.ReadFromJsonAsync<storestocktrantype>(ReadOptions);
            Model = NewEntry();
            SavedModel = null;
            StateHasChanged();
        }

        private storestocktran NewEntry() => new()
        {
            CompId = CompId,
            CompGroupId = CompanyGroupId,
            Fk_StoreStockTranType_Name = TranTypeId
        };

        private async Task Save(storestocktran model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync(ClassName + "/Create", model);
            if (response.IsSuccessStatusCode)
            {
                SavedModel = await response.Content.ReadFromJsonAsync<storestocktran>(ReadOptions);
                Model = NewEntry();
                // The item's stock per store after this entry.
                var item = await (await ApiFactory.CreateClient("APIPos")).GetAsync($"Item/ItemDetails/{SavedModel?.Fk_Item_Name}/{comp.Id}");
                if (item.IsSuccessStatusCode)
                {
                    ItemDetailModel = await item.Content.ReadFromJsonAsync<item>(ReadOptions);
                    ItemInvList = ItemDetailModel?.ItemInventoryList;
                }
                StateHasChanged();
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabSkTn", ["Active"] = 0 });
            }
            else
            {
                PelmeNia.OtherMethods.Response error = null;
                try { error = await response.Content.ReadFromJsonAsync<PelmeNia.OtherMethods.Response>(ReadOptions); }
                catch (Exception) { }
                // Errors are keyed by property name; each shows under its field.
                foreach (var e in error?.Errors ?? new Dictionary<string, string>())
                    await _form.AddValidationMessage(e.Key, e.Value);
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// The first item of the code search shows in the Item tab.
        /// </summary>
        private async Task ItemCodeSearchDetail(List<item> items)
        {
            ItemDetailModel = items?.FirstOrDefault();
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabSkTn", ["Active"] = 1 });
        }

        private async Task LoadItemDetail(item itemDetail)
        {
            ItemDetailModel = itemDetail;
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabSkTn", ["Active"] = 1 });
        }

        private void LoadItemInventory(List<CsInventory> inventory)
        {
            ItemInvList = inventory;
        }
    }
}
