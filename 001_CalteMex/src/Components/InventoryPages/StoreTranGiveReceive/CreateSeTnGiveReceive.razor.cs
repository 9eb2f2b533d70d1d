/*
 * Renders a page for entering one store transaction, in the give or the receive kind chosen by the
 * TranType route value. The left panel holds the entry form and an image uploader; the right panel
 * has tabs for the saved record or the index list, item detail with stock, the image list, and
 * customer data. The entry form reports item lookups, stock and the save back through callbacks,
 * and the page keeps the results in fields and switches tabs through the JS call CT.TbCt. Start-up
 * happens in a fixed order: the first render sets _dataLoaded so the index host appears, and a
 * later render loads its data once and sets _firstRenderCompleted, which is the flag that lets
 * saves through. A successful save stores the new id, which enables image upload; a failed save
 * with a "Duplicate" message pushes each field error into the shown form.
 */
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Dynamic;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    /// <summary>
    /// ClassName selects the API client and the endpoint path, and TranType ("trangive" or
    /// "tranreceive") selects the title and the form component that render.
    /// </summary>
    [Route("/storetrangivereceivecreate/{ClassName}/{CompId}/{TranType}")]
    public class CreateSeTnGiveReceive : CalteMex.Components.Base.BasePage
    {
        [Inject] FormResetService FormReset { get; set; }
        [Parameter] public string ClassName { get; set; } = string.Empty;

        /// <summary>
        /// Page number and page size for the single first index load in OnAfterRenderAsync;
        /// ResetSearchFromIndex uses its own literals 1 and 25.
        /// </summary>
        int pagenoselect = 1;
        int pagesize = 25;
        /// <summary>
        /// Captured index list component; it stays null until the index host renders, which needs
        /// _dataLoaded true and no saved detail shown.
        /// </summary>
        private IndexHostSeTnGeRe _indexHost = null!;
        /// <summary>
        /// Set true on the first render; until then the Detail tab renders neither the index nor
        /// the detail.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Set once the index data load starts; it is passed to the forms as IsJsReady, and
        /// SaveForm1Record returns at once while it is false.
        /// </summary>
        private bool _firstRenderCompleted = false;

        /// <summary>
        /// Captured give form; DynamicFormAddDuplicateError sends validation messages to it when
        /// TranType is "trangive".
        /// </summary>
        private CreateOrEditSeTnGe _form1 = null!;

        private CreateOrEditSeTnRe _form2 = null!;

        /// <summary>
        /// Record returned by the last successful save; when ShowDetail is set and this is not
        /// null, it replaces the index list in the Detail tab.
        /// </summary>
        private storetran DetailModel = null!;

        /// <summary>
        /// Item picked by a lookup in the form; null leaves the ItemInfo box empty.
        /// </summary>
        private item ItemDetailModel = null!;

        private List<item> ItemListModel = null!;

        /// <summary>
        /// Stock rows for the picked item, shown in StockInfo whenever not null.
        /// </summary>
        private List<CalteMex.Models.OtherClass.CsInventory> ItemInvList = null!;

        /// <summary>
        /// Starts as an empty list, so the image list tab can render before any upload;
        /// LoadImagesList replaces it.
        /// </summary>
        private List<storetranimage> ImagesList = new List<storetranimage>();

        private bool ShowDetail;

        /// <summary>
        /// Id of the last saved record; while it is null or empty the image tab shows a prompt in
        /// place of the uploader.
        /// </summary>
        private string SavedTranId;

        /// <summary>
        /// Item name of the last saved record, used as the image list title.
        /// </summary>
        private String SavedItemName;

        private List<storeitem> StoreTranList = null!;

        private List<storetran> TranListModel = null!;

        [Parameter] public string TranType { get; set; }

        /// <summary>
        /// Model bound to the entry form; OnAuthReady replaces it with one carrying the company
        /// ids, and a null value shows "Loading..." in place of a form.
        /// </summary>
        public storetran TranModel { get; set; } = new storetran();

        /// <summary>
        /// Passed to the customer tab as TranModel2; nothing in this page assigns it again after
        /// construction.
        /// </summary>
        public storetran TranModel1 { get; set; } = new storetran();

        /// <summary>
        /// Builds the markup by hand; each frame's sequence number must stay a fixed, unique
        /// constant for its position so Blazor's diff can match frames between renders, so any new
        /// frame needs an unused number, as 110 to 113 are here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            builder.AddMarkupContent(7, "\r\n                Add\r\n");
            // Any TranType other than the two handled values leaves the heading as just "Add".
            if (TranType == "trangive")
            {
                builder.AddMarkupContent(8, "<span>StoreTran-Give</span>");
            }
            else if (TranType == "tranreceive")
            {
                builder.AddMarkupContent(9, "<span>StoreTran-Receive</span>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n        ");
            // Markup for the form toggle switch, which InitFormToggle wires up after the first
            // render.
            builder.AddMarkupContent(11, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n\r\n\r\n    ");
            builder.OpenElement(13, "div");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "id", "AllEntriesBtn");
            builder.AddAttribute(18, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(19, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the index page with the same ClassName, company id and TranType plus the
            // active module; the two false arguments neither force a reload nor replace the
            // history entry.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/storeindex/{ClassName}/{comp.Id}/{TranType}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(21, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n\r\n\r\n");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "FxWhFl35 PlFmCt1");
            // Tab header for the left panel; its ids share the "TabTran" prefix that
            // OnAfterRenderAsync passes to CT.TbCt.
            builder.AddMarkupContent(27, "<div id=\"TabTranCr\"><div id=\"TabTranLk\" class=\"BrTp1 Br1 BrRt1 CrBrTe\"><div style=\"padding:5px 7px;\">Item</div>\r\n                <div style=\"padding:5px 7px;\">Image</div></div></div>\r\n        ");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "id", "TabTranCt");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "id", "TabTranCt0");
            builder.AddAttribute(32, "class", "Br1 CrBrTe BrRs5 Pg10");
            // Both form branches test TranType, so a non-null model with any other TranType leaves
            // this panel empty.
            if (TranModel != null)
            {
                if (TranType == "trangive")
                {
                    builder.OpenComponent<CreateOrEditSeTnGe>(33);
                    builder.AddComponentParameter(34, "TranModel", TranModel);
                    // The give and receive forms get the same callbacks, so the page handles both
                    // kinds the same way; only the component and the captured field differ.
                    builder.AddComponentParameter(35, "OnSave", EventCallback.Factory.Create<storetran>(this, SaveForm1Record));
                    // False on the first renders; the render after the index load starts passes
                    // true.
                    builder.AddComponentParameter(36, "IsJsReady", _firstRenderCompleted);
                    builder.AddComponentParameter(37, "ItemCodeSearch", EventCallback.Factory.Create<List<item>>(this, ItemCodeSearchDetail));
                    builder.AddComponentParameter(38, "LoadItemDetail", EventCallback.Factory.Create<item>(this, LoadItemDetailAsync));
                    builder.AddComponentParameter(110, "LoadItemInventory", EventCallback.Factory.Create<List<CalteMex.Models.OtherClass.CsInventory>>(this, LoadItemInvAsync));
                    builder.AddComponentReferenceCapture(39, value => _form1 = (CreateOrEditSeTnGe)value);
                    builder.CloseComponent();
                }
                if (TranType == "tranreceive")
                {
                    builder.OpenComponent<CreateOrEditSeTnRe>(40);
                    builder.AddComponentParameter(41, "TranModel", TranModel);
                    builder.AddComponentParameter(42, "OnSave", EventCallback.Factory.Create<storetran>(this, SaveForm1Record));
                    builder.AddComponentParameter(43, "IsJsReady", _firstRenderCompleted);
                    builder.AddComponentParameter(44, "ItemCodeSearch", EventCallback.Factory.Create<List<item>>(this, ItemCodeSearchDetail));
                    builder.AddComponentParameter(45, "LoadItemDetail", EventCallback.Factory.Create<item>(this, LoadItemDetailAsync));
                    builder.AddComponentParameter(111, "LoadItemInventory", EventCallback.Factory.Create<List<CalteMex.Models.OtherClass.CsInventory>>(this, LoadItemInvAsync));
                    // The receive form is captured as _form2, so duplicate errors reach it too.
                    builder.AddComponentReferenceCapture(46, value => _form2 = (CreateOrEditSeTnRe)value);
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.AddMarkupContent(47, "<span>Loading...</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n\r\n            ");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "id", "TabTranCt1");
            builder.AddAttribute(51, "class", "Br1 CrBrTe BrRs5 Pg10");
            // Images attach to a saved transaction id, so the uploader appears only after a
            // successful save.
            if (string.IsNullOrEmpty(SavedTranId))
            {
                builder.AddMarkupContent(52, "<div class=\"CrGy Ft12 Pg10\">\r\n                        Please save the record first to upload images.\r\n                    </div>");
            }
            else
            {
                builder.OpenComponent<ImageUpload>(53);
                builder.AddComponentParameter(54, "TranType", TranType);
                builder.AddComponentParameter(55, "TranId", SavedTranId);
                // After an upload, LoadImagesList fetches the list again by SavedTranId; the
                // string argument it receives is not used.
                builder.AddComponentParameter(56, "OnSave", EventCallback.Factory.Create<string>(this, LoadImagesList));
                // Keying on the saved id recreates the uploader whenever it changes, so it never
                // keeps state from another transaction.
                builder.SetKey(SavedTranId);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\r\n\r\n\r\n    ");

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "FxWhFl64 PlFmCt2");
            builder.AddAttribute(60, "id", "ItemData");
            // The lists in these tabs scroll inside the panel rather than widen it.
            builder.AddAttribute(113, "style", "min-width:0;");
            builder.AddMarkupContent(61, "<div id=\"TabTranIndexCr\"><div id=\"TabTranIndexLk\" class=\"BrTp1 BrLt1 BrRt1 CrBrTe\"><div style=\"padding:5px 7px;\">Detail</div>\r\n                <div style=\"padding:5px 7px;\">Item</div>\r\n                <div style=\"padding:5px 7px;\"><i class=\"CT-ImageAddLine\"></i></div>\r\n                <div style=\"padding:5px 7px;\">Customer</div></div></div>\r\n\r\n        ");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "id", "TabTranIndexCt");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "id", "TabTranIndexCt0");
            builder.AddAttribute(66, "class", "Br1 CrBrTe BrRs5 Pg10");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "id", "ImDetails");
            // A successful save with a record switches this tab from the index list to that
            // record's detail; a null record keeps the index shown.
            if (ShowDetail && DetailModel != null)
            {
                builder.OpenComponent<CalteMex.Components.GenericPages.GenericDetail<storetran>>(69);
                builder.AddComponentParameter(70, "DetailModel", DetailModel);
                builder.CloseComponent();
            }
            else if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostSeTnGeRe>(71);
                builder.AddComponentParameter(72, "ModelType", typeof(storetran));
                builder.AddComponentParameter(73, "ClassName", ClassName);
                builder.AddComponentParameter(74, "CompId", comp.Id);
                builder.AddComponentParameter(75, "IsDeletedList", false);
                // Lets the index ask the page to reload it from page 1.
                builder.AddComponentParameter(76, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentParameter(112, "TranType", TranType);
                builder.AddComponentReferenceCapture(77, value => _indexHost = (IndexHostSeTnGeRe)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(78, "\r\n\r\n            ");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "id", "TabTranIndexCt1");
            builder.AddAttribute(81, "class", "Br1 CrBrTe BrRs5 Pg10");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "id", "ItemInfo");
            // Filled by any of the three item callbacks; the lookup with no match sets it back to
            // null.
            if (ItemDetailModel != null)
            {
                builder.OpenComponent<CalteMex.Components.GenericPages.GenericDetail<item>>(84);
                builder.AddComponentParameter(85, "DetailModel", ItemDetailModel);
                builder.AddComponentParameter(86, "ShowBtnDiv", (bool?)false);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(87, "\r\n                ");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "id", "StockInfo");
            if (ItemInvList != null)
            {
                builder.OpenComponent<ItemInventory>(90);
                builder.AddComponentParameter(91, "Model", ItemInvList);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(92, "\r\n\r\n            ");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "id", "TabTranIndexCt2");
            builder.AddAttribute(95, "class", "Br1 CrBrTe BrRs5 Pg10");
            builder.OpenComponent<CalteMex.Components.GenericPages.GenericImageList<storetranimage>>(96);
            builder.AddComponentParameter(97, "Items", ImagesList);
            // Each image's link comes from its ImageUrl property.
            builder.AddComponentParameter(98, "GetImageUrl", new Func<storetranimage, string>(i => i.ImageUrl));
            // Delete is offered only to the Owner or Administrator role, checked again on each
            // render.
            builder.AddComponentParameter(99, "CanDelete", AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator"));
            builder.AddComponentParameter(100, "OnDelete", EventCallback.Factory.Create<storetranimage>(this, DeleteImage));
            builder.AddComponentParameter(101, "Title", SavedItemName);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(102, "\r\n            ");
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "id", "TabTranIndexCt3");
            builder.AddAttribute(105, "class", "Br1 CrBrTe BrRs5 Pg10");
            builder.OpenComponent<CustomerGiveReceive>(106);
            // The customer tab always renders, with TranModel1 and not the form's TranModel.
            builder.AddComponentParameter(107, "TranModel2", TranModel1);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs start-up in two stages over separate renders, because _indexHost is captured only
        /// after the index host has rendered once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // 1. Update the parent's state first
                _dataLoaded = true;
                // Queues a render in which the index host is created; the second block below then
                // runs on a later call, once the reference is captured.
                StateHasChanged();

                // 2. Initialize JS components
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    ["Id"] = "TabTran",
                    ["Active"] = 0,
                    ["Disable"] = new List<int> { 1 },
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 20,
                    ["NavLinkHeightPx"] = 35,
                });

                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    ["Id"] = "TabTranIndex",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 20,
                    ["NavLinkHeightPx"] = 35,
                });

                await JS.InvokeVoidAsync("InitFormToggle");
                // Puts the cursor in the item search box, which the entry form renders.
                await JS.InvokeVoidAsync("focusElement", "SearchItem");
            }

            // 3. This ensures IndexHostSeTnGeRe has been created and _indexHost is not null
            if (_dataLoaded && _indexHost != null && _firstRenderCompleted == false)
            {
                // Set before the awaits below, so renders that happen while they run skip this
                // block and the index loads only once.
                _firstRenderCompleted = true;

                // NOW _indexHost is ready to receive data
                await _indexHost.LoadIndexData(pagenoselect, pagesize, false);

                // Tooltips and table behaviour are set up after the index rows load, since the
                // rows are what they attach to.
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// The company and company group are read only once authentication is ready, so the form
        /// model is built here and not in the constructor.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InitializeItem();
        }

        private void InitializeItem()
        {
            TranModel = new storetran()
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };

            StateHasChanged();
        }

        /// <summary>
        /// Takes the first match as the item detail; for example, three matches show the first, and
        /// an empty list clears the box; either way the loader hides and the right panel moves to
        /// the Item tab (index 1).
        /// </summary>
        private async Task ItemCodeSearchDetail(List<item> itemModel)
        {
            if (itemModel.Count > 0)
            {
                ItemDetailModel = itemModel[0];
                await JS.InvokeVoidAsync("HideLoader");
            }
            else
            {
                ItemDetailModel = null!;
                await JS.InvokeVoidAsync("HideLoader");
            }

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabTranIndex",
                ["Active"] = 1
            });
        }

        /// <summary>
        /// Shows a single item chosen in the form, then hides the loader and moves to the Item tab
        /// as a search does.
        /// </summary>
        private async Task LoadItemDetailAsync(item itemDetail)
        {
            ItemDetailModel = itemDetail;
            await JS.InvokeVoidAsync("HideLoader");

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabTranIndex",
                ["Active"] = 1
            });

        }

        /// <summary>
        /// Stores the stock rows for the chosen item, which render in StockInfo beside the item
        /// detail, and moves to the Item tab.
        /// </summary>
        private async Task LoadItemInvAsync(List<CalteMex.Models.OtherClass.CsInventory> iteminv)
        {
            ItemInvList = iteminv;
            await JS.InvokeVoidAsync("HideLoader");

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabTranIndex",
                ["Active"] = 1
            });
        }

        /// <summary>
        /// Posts the form model to ClassName + "/Create"; on success it shows the saved record and
        /// enables images, and on failure it shows duplicate messages and an error popup.
        /// </summary>
        private async Task SaveForm1Record(storetran model)
        {
            // Saves before start-up finishes are dropped without showing the loader or a message.
            if (!_firstRenderCompleted) return;
            await JS.InvokeVoidAsync("ShowLoader");
            // The client is picked by GetApiName(ClassName); with ClassName "storetran", for
            // example, the post goes to "storetran/Create".
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync(ClassName + "/Create", model);
            // The body is read once as a stream and then read as either the saved record or an
            // error response, depending on the status code.
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                storetran? record = await JsonSerializer.DeserializeAsync<storetran>(
                    stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // A null record leaves SavedTranId and SavedItemName as they were, so an earlier
                // transaction's images stay in use.
                if (record != null)
                {
                    SavedTranId = record.Id;
                    SavedItemName = record.Fk_Item_Name;
                }

                DetailModel = record;
                ShowDetail = true;

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    // Moves the right panel to Detail (tab 0), moves the left panel to Image (tab
                    // 1), and focuses Fk_Item_Name for the next entry.
                    await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                    {
                        ["Id"] = "TabTranIndex",
                        ["Active"] = 0
                    });
                    await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                    {
                        ["Id"] = "TabTran",
                        ["Active"] = 1
                    });
                    await JS.InvokeVoidAsync("focusElement", "Fk_Item_Name");
                    StateHasChanged();
                }
            }
            else
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(
                    stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // A "Duplicate" message comes with Errors entries, each holding a property name as
                // key and its message as value, and each one goes to the form.
                if (errorResponse?.Message == "Duplicate")
                {
                    foreach (var error in errorResponse.Errors)
                        await DynamicFormAddDuplicateError(error.Key, error.Value);
                }

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                // The loader is hidden here on failure, after the popup, and the render shows the
                // new validation messages.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        EditContext editContext;

        /// <summary>
        /// Messages reach the form shown (give or receive). When neither was captured, the call
        /// does nothing.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (_form1 != null && TranType == "trangive")
            {
                await _form1.AddValidationMessage(propertyName, message);
            }
            if (_form2 != null && TranType == "tranreceive")
            {
                await _form2.AddValidationMessage(propertyName, message);
            }
        }

        /// <summary>
        /// Replaces the form model and edit context with a fresh pair from FormReset for the same
        /// company and group.
        /// </summary>
        private void ResetForm()
        {
            var result = FormReset.Reset(typeof(storetran), comp.Id, CompanyGroupId);

            TranModel = (storetran)result.Model;
            editContext = result.EditContext;
        }

        /// <summary>
        /// Reloads the index from page 1 with 25 rows; the guard skips the reload while the index
        /// host has not been captured.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }

        /// <summary>
        /// Fetches the images of the saved transaction from
        /// StoreTranImage/ImageList/{company}/{SavedTranId}/{TranType}, shows them, and moves to
        /// the image tab (index 2).
        /// </summary>
        private async Task LoadImagesList(string val)
        {
            HttpClient http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // ResponseHeadersRead returns once the headers arrive, and the body is then read as a
            // stream.
            var response = await http.GetAsync($"StoreTranImage/ImageList/{comp.Id}/{SavedTranId}/{TranType}", HttpCompletionOption.ResponseHeadersRead);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                List<storetranimage>? imageList =
                    await JsonSerializer.DeserializeAsync<List<storetranimage>>(
                        stream,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });

                // Replaces the whole list, so images removed on the server disappear from the tab
                // as well.
                ImagesList = imageList;

                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    ["Id"] = "TabTranIndex",
                    ["Active"] = 2
                });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Deletes the image record on the server first, then removes the stored file by name from
        /// the "StoreTranImage" folder, then reloads the list; if the server call fails, the file
        /// is left as it is and an error popup shows.
        /// </summary>
        private async Task DeleteImage(storetranimage image)
        {
            Console.WriteLine("ImageName:-" + image.Name);
            HttpClient http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await http.GetAsync($"StoreTranImage/DeleteSingle/" + image.Id + "/" + comp.Id, HttpCompletionOption.ResponseHeadersRead);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await new JaltaLia(ApiFactory).DeleteImage(image.Name, "StoreTranImage");
                await LoadImagesList("Success");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
}
