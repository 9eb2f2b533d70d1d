/*
 * Builds, in code, a Blazor page for creating an item in five left-hand tabs: four entry forms and
 * an image upload. The right-hand tabs show the saved record or an index list, cost and selling
 * price breakdowns, and the item's images. Every form edits the same `ItemModel` and posts to its
 * own `{ClassName}/CreateNEdit1..4` endpoint. After each successful save, the returned Id,
 * RowVersion and related values are copied back into that shared model, and the script `CT.TbCt`
 * moves both tab strips to the next step. Rendering runs in two passes: the first after-render
 * sets `_dataLoaded`, so the index host can appear. A later pass loads the index data and sets
 * `_firstRenderCompleted`, which the forms receive as `IsJsReady` and which gates saves 2 to 4.
 * Image upload only appears once `SaveForm4Record` has stored `SavedItemId`.
 */
using CalteMex.Components.GenericPages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;
using CalteMex.Components.Base;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.JSInterop;

namespace CalteMex.Components.PosSetupPages.Item;

[Route("/createitem/{ClassName}/{CompId}")]
public class CreateItem : BasePage
{
    /// <summary>
    /// Shared CSS class for every table cell emitted by the three row helpers, so the cost and
    /// selling tables look alike.
    /// </summary>
    private const string CellClass = "Pg5 Br1 CrBrTe90Lt Wh50p";

    /// <summary>
    /// Route segment used three ways: it chooses the API client through `GetApiName`, it prefixes
    /// every save endpoint, and it is passed to `RefreshModelMetadata` and to the index host.
    /// </summary>
    [Parameter] public string ClassName { get; set; } = string.Empty;
    
    /// <summary>
    /// One instance is passed to all four forms. Save handlers copy server values into it instead
    /// of replacing it, so each later form posts with the Id and RowVersion returned by the earlier
    /// save.
    /// </summary>
    public item ItemModel { get; set; } = new item();

    /// <summary>
    /// Captured when `IndexHostItem` renders. It stays null until `_dataLoaded` is true and a
    /// render has run, so every use checks for null.
    /// </summary>
    private IndexHostItem? _indexHost;
    /// <summary>
    /// Set on the first after-render. The index host is only added to the tree once this is true.
    /// </summary>
    private bool _dataLoaded;
    /// <summary>
    /// Reference to the first form, used only to push a duplicate-name error into it after a failed
    /// save.
    /// </summary>
    private CreateOrEditItem1? _form1;

    /// <summary>
    /// When this is non-null and `ShowDetail` is true, the Detail panel shows this record instead
    /// of the index list. Every successful save sets both.
    /// </summary>
    private item? ItemDetailModel;
    private bool ShowDetail;

    /// <summary>
    /// Results reported by the cost and selling forms. While they are null, the pricing tables
    /// render with empty value cells because every lookup is null-conditional.
    /// </summary>
    private item? _cpResult;
    private item? _spResult;

    // ItemId captured after Tab4 save — enables image upload
    private string? SavedItemId;
    /// <summary>
    /// Set by `SaveForm4Record` together with `SavedItemId`. It is passed as the title of the image
    /// list.
    /// </summary>
    private string? SavedItemName;

    /// <summary>
    /// Becomes true only after the index host has loaded its first page and the table scripts have
    /// run. Until then, saves 2 to 4 return without posting, and success popups and loader hiding
    /// are skipped.
    /// </summary>
    private bool _firstRenderCompleted = false;
    /// <summary>
    /// Starts empty and is replaced wholesale by `LoadImagesList`. Deleting an image reloads the
    /// list rather than editing it in place.
    /// </summary>
    private List<CalteMex.Models.ViewPos.itemimage> ImagesList = new List<CalteMex.Models.ViewPos.itemimage>();

    /// <summary>
    /// Lays out a header with the entry toggle and an All Entries button, then a left column and a
    /// right column. The left column is tab strip `TabItem`, with contents `TabItemCt0` to
    /// `TabItemCt4`. The right column is tab strip `TabItemIndex`, with contents `TabItemIndexCt0`
    /// to `TabItemIndexCt3`. The `Active` indices used by the save handlers follow the order of the
    /// link divs in each strip: 0 Item, 1 Price CP, 2 Price SP, 3 Info, 4 Image on the left, and 0
    /// Detail, 1 Pricing, 2 images, 3 Item on the right.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Header
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
        builder.OpenElement(6, "span");
        builder.AddContent(7, "Add ");
        builder.AddContent(8, TableDisplayName);
        builder.CloseElement();
        builder.CloseElement();
        // Static markup for the form toggle switch. It gets its behaviour from the
        // `InitFormToggle` script called after the first render.
        builder.AddMarkupContent(9,
            "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\">" +
            "<input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">" +
            "<label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>" +
            "<span class=\"FmSh-switch\"></span></label></div>" +
            "<input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "id", "AllEntriesBtn");
        builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
        builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
        // Returns to the index page for the same class and company, keeping the active module from
        // `LayoutState` in the query string.
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            () => Nav.NavigateTo($"/indexitem/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
        builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Body
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");

        // Entry forms
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "FxWhFl45 PlFmCt1");
        builder.AddMarkupContent(23,
            "<div id=\"TabItemCr\"><div id=\"TabItemLk\" class=\"BrTp1 Br1 BrRt1 CrBrTe\">" +
            "<div style=\"padding:5px 7px;\">Item</div>" +
            "<div style=\"padding:5px 7px;\">Price CP</div>" +
            "<div style=\"padding:5px 7px;\">Price SP</div>" +
            "<div style=\"padding:5px 7px;\">Info</div>" +
            "<div style=\"padding:5px 7px;\">Image</div></div></div>");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "id", "TabItemCt");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "id", "TabItemCt0");
        builder.AddAttribute(28, "class", "Br1 CrBrTe BrRs5 Pg10");
        // Each form receives the shared `ItemModel`, its own save handler and `IsJsReady`.
        // `IsJsReady` is a snapshot of `_firstRenderCompleted`, so the forms see true only on a
        // render after the index data has loaded.
        builder.OpenComponent<CreateOrEditItem1>(29);
        builder.AddComponentParameter(30, "ItemModel", ItemModel);
        builder.AddComponentParameter(31, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm1Record));
        builder.AddComponentParameter(32, "IsJsReady", _firstRenderCompleted);
        builder.AddComponentReferenceCapture(33, value => _form1 = (CreateOrEditItem1)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "id", "TabItemCt1");
        builder.AddAttribute(36, "class", "Br1 CrBrTe BrRs5 Pg10");
        builder.OpenComponent<CreateOrEditItem2>(37);
        builder.AddComponentParameter(38, "ItemModel", ItemModel);
        builder.AddComponentParameter(39, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm2Record));
        builder.AddComponentParameter(40, "IsJsReady", _firstRenderCompleted);
        // The cost form also reports its calculation through `OnCPCalculated`, which fills the
        // cost table on the right.
        builder.AddComponentParameter(41, "OnCPCalculated", EventCallback.Factory.Create<item>(this, OnCPCalculated));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "id", "TabItemCt2");
        builder.AddAttribute(44, "class", "Br1 CrBrTe BrRs5 Pg10");
        builder.OpenComponent<CreateOrEditItem3>(45);
        builder.AddComponentParameter(46, "ItemModel", ItemModel);
        builder.AddComponentParameter(47, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm3Record));
        builder.AddComponentParameter(48, "IsJsReady", _firstRenderCompleted);
        // The selling form reports through `OnSPCalculated`, which fills the selling table on the
        // right.
        builder.AddComponentParameter(49, "OnSPCalculated", EventCallback.Factory.Create<item>(this, OnSPCalculated));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "id", "TabItemCt3");
        builder.AddAttribute(52, "class", "Br1 CrBrTe BrRs5 Pg10");
        builder.OpenComponent<CreateOrEditItem4>(53);
        builder.AddComponentParameter(54, "ItemModel", ItemModel);
        builder.AddComponentParameter(55, "IsJsReady", _firstRenderCompleted);
        builder.AddComponentParameter(56, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm4Record));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "id", "TabItemCt4");
        builder.AddAttribute(59, "class", "Br1 CrBrTe BrRs5 Pg10");
        // The upload component only exists after the fourth form has saved and set `SavedItemId`.
        // Before that, the tab holds only a hint.
        if (string.IsNullOrEmpty(SavedItemId))
        {
            builder.AddMarkupContent(60, "<div class=\"CrGy Ft12 Pg10\">Please save the record first to upload images.</div>");
        }
        else
        {
            builder.OpenComponent<ItemImageUpload>(61);
            builder.AddComponentParameter(62, "ItemId", SavedItemId);
            // After an upload, `LoadImagesList` refreshes the image panel and switches the
            // right-hand strip to it.
            builder.AddComponentParameter(63, "OnSave", EventCallback.Factory.Create<string>(this, LoadImagesList));
            // Keying on the item Id makes Blazor discard and recreate the upload component
            // whenever the Id changes, instead of reusing one built for another item.
            builder.SetKey(ItemModel.Id);
            builder.CloseComponent();
        }
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "DyFx Wh100p Gp5");
        builder.AddMarkupContent(66,
            "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\">" +
            "<i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
        // The Back button calls the global `ActiveTab` script with the `TabItem` prefix and index
        // 3, which by link order is the Info tab.
        builder.AddMarkupContent(67,
            "<div><button type=\"button\" class=\"Bn Pg5 Br2 CrBrYw CrBdYw80Lt CrYw30Lt HrTmSeo94\" onclick=\"ActiveTab('TabItem',3)\">" +
            "<i class=\"CT-ArrowLeftCircleLine\"></i>&nbsp;Back</button></div>");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(70, "button");
        // `forceLoad` is true, so the browser reloads the page and every field here, including
        // `SavedItemId` and the price results, starts fresh.
        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            () => Nav.NavigateTo("/createitem/item/" + comp.Id, true)));
        builder.AddAttribute(72, "type", "button");
        builder.AddAttribute(73, "class", "Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94 MnRt5");
        builder.AddMarkupContent(74, "<i class=\"CT-AddFile\"></i>&nbsp;New Entry");
        builder.CloseElement();
        builder.OpenElement(75, "button");
        builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            () => Nav.NavigateTo("/indexitem/item/" + comp.Id)));
        builder.AddAttribute(77, "type", "button");
        builder.AddAttribute(78, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
        builder.AddMarkupContent(79, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Detail, pricing and image panels
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "FxWhFl54 PlFmCt2");
        builder.AddAttribute(82, "id", "ItemData");
        builder.AddMarkupContent(83,
            "<div id=\"TabItemIndexCr\"><div id=\"TabItemIndexLk\" class=\"BrTp1 BrLt1 BrRt1 CrBrTe\">" +
            "<div style=\"padding:5px 7px;\">Detail</div>" +
            "<div style=\"padding:5px 7px;\">Pricing</div>" +
            "<div style=\"padding:5px 7px;\"><i class=\"CT-ImageAddLine\"></i></div>" +
            "<div style=\"padding:5px 7px;\">Item</div></div></div>");
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "id", "TabItemIndexCt");

        builder.OpenElement(86, "div");
        builder.AddAttribute(87, "id", "TabItemIndexCt0");
        builder.AddAttribute(88, "class", "Br1 CrBrTe BrRs5 Pg10");
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "id", "ImDetails");
        // The saved-record detail takes precedence over the index list. Before `_dataLoaded` is
        // set, this panel is left empty.
        if (ShowDetail && ItemDetailModel != null)
        {
            builder.OpenComponent<GenericDetail<item>>(91);
            builder.AddComponentParameter(92, "DetailModel", ItemDetailModel);
            builder.CloseComponent();
        }
        else if (_dataLoaded)
        {
            builder.OpenComponent<IndexHostItem>(93);
            builder.AddComponentParameter(94, "ModelType", typeof(item));
            builder.AddComponentParameter(95, "ClassName", ClassName);
            builder.AddComponentParameter(96, "CompId", comp.Id);
            builder.AddComponentParameter(97, "IsDeletedList", false);
            // Lets the index host ask this page to reset its search and reload from page 1.
            builder.AddComponentParameter(98, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
            // The cast assumes the captured component is `IndexHostItem`, which holds because that
            // is the only component opened at sequence 93.
            builder.AddComponentReferenceCapture(99, value => _indexHost = (IndexHostItem)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "id", "TabItemIndexCt1");
        builder.AddAttribute(102, "class", "Br1 CrBrTe BrRs5 Pg10");

        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "id", "ItemPricingDetail");
        builder.OpenElement(105, "div");
        builder.AddAttribute(106, "class", "Mn5");
        builder.AddMarkupContent(107, "<div class=\"Wh100p Pg5 FtSz16 FtWt600 TtAnCr CrBdTe\">Item Cost Price - CP</div>");
        builder.OpenElement(108, "table");
        builder.AddAttribute(109, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd");
        builder.OpenElement(110, "tbody");
        builder.AddAttribute(111, "class", "VrAnTp");
        // Cost table rows are filled from `_cpResult`. Each value span gets a fixed id, alongside
        // the label and the amount cells.
        RenderValueRow(builder, "Cost Before Tax", "CPBeforeTaxDv", _cpResult?.CPBeforeTax);
        RenderValueRow(builder, "Amount Discount", "AmountDiscountPurchaseDv", _cpResult?.AmountDiscountPurchase);
        RenderPercentRow(builder, "Cash Discount - ", "CashDiscountPurchaseDv", _cpResult?.CashDiscountPurchase,
            "CashDiscountPurchaseAmtDv", _cpResult?.CashDiscountPurchaseAmt);
        RenderPercentRow(builder, "Scheme Or Other Discount - ", "SchemePurchaseDv", _cpResult?.SchemePurchase,
            "SchemePurchaseAmtDv", _cpResult?.SchemePurchaseAmt);
        // Each of the four tax rows shows a rate, its order and the resulting amount, all taken
        // from the same calculated result.
        RenderTaxRow(builder, "Tax1 - @ ", "TaxRate11Dv", _cpResult?.TaxRate11, "TaxOrder11Dv", _cpResult?.TaxOrder11,
            "TaxAmount11Dv", _cpResult?.TaxAmount11);
        RenderTaxRow(builder, "Tax2  - @ ", "TaxRate12Dv", _cpResult?.TaxRate12, "TaxOrder12Dv", _cpResult?.TaxOrder12,
            "TaxAmount12Dv", _cpResult?.TaxAmount12);
        RenderTaxRow(builder, "Tax3  - @ ", "TaxRate13Dv", _cpResult?.TaxRate13, "TaxOrder13Dv", _cpResult?.TaxOrder13,
            "TaxAmount13Dv", _cpResult?.TaxAmount13);
        RenderTaxRow(builder, "Tax4  - @ ", "TaxRate14Dv", _cpResult?.TaxRate14, "TaxOrder14Dv", _cpResult?.TaxOrder14,
            "TaxAmount14Dv", _cpResult?.TaxAmount14);
        RenderValueRow(builder, "Net Cost Price", "CPAfterTaxDv", _cpResult?.CPAfterTax);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "id", "ItemSellingDetail");
        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "class", "Mn5");
        builder.AddMarkupContent(116, "<div class=\"Wh100p Pg5 FtSz16 FtWt600 TtAnCr CrBdTe\">Item Selling Prices - SP</div>");
        builder.OpenElement(117, "table");
        builder.AddAttribute(118, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd");
        builder.OpenElement(119, "tbody");
        builder.AddAttribute(120, "class", "VrAnTp");
        // Selling table rows follow the cost table's layout, but read from `_spResult` and use
        // their own span ids.
        RenderValueRow(builder, "Selling Before Tax", "SRPBeforeTaxDv", _spResult?.SRPBeforeTax);
        RenderValueRow(builder, "Amount Discount", "SellingAmountDiscountDv", _spResult?.SellingAmountDiscount);
        RenderPercentRow(builder, "Cash Discount - ", "SPCashDiscDv", _spResult?.SPCashDisc,
            "SPCashDiscAmtDv", _spResult?.SPCashDiscAmt);
        RenderPercentRow(builder, "Trade Discount - ", "SellingTradeDiscountDv", _spResult?.SellingTradeDiscount,
            "SellingTradeDiscountAmtDv", _spResult?.SellingTradeDiscountAmt);
        RenderTaxRow(builder, "Tax1  - @ ", "TaxRate21Dv", _spResult?.TaxRate21, "TaxOrder21Dv", _spResult?.TaxOrder21,
            "TaxAmount21Dv", _spResult?.TaxAmount21);
        RenderTaxRow(builder, "Tax2  - @ ", "TaxRate22Dv", _spResult?.TaxRate22, "TaxOrder22Dv", _spResult?.TaxOrder22,
            "TaxAmount22Dv", _spResult?.TaxAmount22);
        RenderTaxRow(builder, "Tax3  - @ ", "TaxRate23Dv", _spResult?.TaxRate23, "TaxOrder23Dv", _spResult?.TaxOrder23,
            "TaxAmount23Dv", _spResult?.TaxAmount23);
        RenderTaxRow(builder, "Tax4  - @ ", "TaxRate24Dv", _spResult?.TaxRate24, "TaxOrder24Dv", _spResult?.TaxOrder24,
            "TaxAmount24Dv", _spResult?.TaxAmount24);
        RenderValueRow(builder, "Net Selling Price", "SRPAfterTaxDv", _spResult?.SRPAfterTax);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(121, "div");
        builder.AddAttribute(122, "id", "TabItemIndexCt2");
        builder.AddAttribute(123, "class", "Br1 CrBrTe BrRs5 Pg10");
        builder.OpenComponent<GenericImageList<CalteMex.Models.ViewPos.itemimage>>(124);
        builder.AddComponentParameter(125, "Items", ImagesList);
        builder.AddComponentParameter(126, "GetImageUrl", new Func<CalteMex.Models.ViewPos.itemimage, string>(i => i.Url));
        // Image deletion is only offered to users in the Owner or Administrator role.
        builder.AddComponentParameter(127, "CanDelete", AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator"));
        // Deletion goes through `DeleteImage`, which removes the record on the server, then the
        // stored file, then reloads this list.
        builder.AddComponentParameter(128, "OnDelete", EventCallback.Factory.Create<CalteMex.Models.ViewPos.itemimage>(this, DeleteImage));
        builder.AddComponentParameter(129, "Title", SavedItemName);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(130,
            "<div id=\"TabItemIndexCt3\" class=\"Br1 CrBrTe BrRs5 Pg10\"><div id=\"ItemInfo\"></div>" +
            "<div id=\"StockInfo\"></div></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits a two-cell row with the label on the left and the value in an id-tagged span on the
    /// right. `AddContent` with a null value renders nothing, so the cell stays blank before any
    /// calculation. For example, label "Net Cost Price" with value 118 renders as "Net Cost Price |
    /// 118".
    /// </summary>
    private static void RenderValueRow(RenderTreeBuilder builder, string label, string valueId, object? value)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "td");
        builder.AddAttribute(6, "class", CellClass);
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "id", valueId);
        builder.AddContent(9, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits a row whose first cell is the label, then the percentage in an id-tagged span, then a
    /// literal "%". The second cell holds the amount. For example, percent 2 and amount 4 render as
    /// "Cash Discount - 2%" and "4".
    /// </summary>
    private static void RenderPercentRow(RenderTreeBuilder builder, string label, string percentId, object? percent,
        string amountId, object? amount)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "id", percentId);
        builder.AddContent(7, percent);
        builder.CloseElement();
        builder.AddContent(8, "%");
        builder.CloseElement();
        builder.OpenElement(9, "td");
        builder.AddAttribute(10, "class", CellClass);
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "id", amountId);
        builder.AddContent(13, amount);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits a row whose first cell reads label, rate, "% - Order ", order, with the rate and order
    /// each in their own id-tagged span. The second cell holds the tax amount. For example, rate
    /// 18, order 1 and amount 18 render as "Tax1 - @ 18% - Order 1" and "18".
    /// </summary>
    private static void RenderTaxRow(RenderTreeBuilder builder, string label, string rateId, object? rate,
        string orderId, object? order, string amountId, object? amount)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "id", rateId);
        builder.AddContent(7, rate);
        builder.CloseElement();
        builder.AddContent(8, "% - Order ");
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "id", orderId);
        builder.AddContent(11, order);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(12, "td");
        builder.AddAttribute(13, "class", CellClass);
        builder.OpenElement(14, "span");
        builder.AddAttribute(15, "id", amountId);
        builder.AddContent(16, amount);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs on every parameter set, including navigation to another class name, so the table
    /// metadata follows the current route. It does no asynchronous work.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        RefreshModelMetadata(ClassName);
        return Task.CompletedTask;
    }

    /// <summary>
    /// On the first render, it marks data as loaded and requests a re-render so the index host gets
    /// created. Then it initialises both tab strips on tab 0, the form toggle, and focus on the
    /// search box. The second block runs on the first after-render pass that finds `_indexHost`
    /// captured. The flag is set before awaiting, so an overlapping pass cannot start a second
    /// load. That pass then loads page 1 with 25 rows and initialises tooltips and the table
    /// script.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Must be set before `StateHasChanged`, otherwise the re-render would still leave the
            // index host out.
            _dataLoaded = true;
            StateHasChanged();

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabItem",
                ["Active"] = 0,
                ["NavAlign"] = "Top",
                ["NavWidthPercent"] = 20,
                ["NavLinkHeightPx"] = 35
            });

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabItemIndex",
                ["Active"] = 0,
                ["NavAlign"] = "Top",
                ["NavWidthPercent"] = 20,
                ["NavLinkHeightPx"] = 35
            });

            await JS.InvokeVoidAsync("InitFormToggle");
            await JS.InvokeVoidAsync("focusElement", "SearchItem");
        }

        if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
        {
            _firstRenderCompleted = true;
            await _indexHost.LoadIndexData(1, 25, false);
            await JS.InvokeVoidAsync("CT.ItTlTp");
            await JS.InvokeVoidAsync("InitTable");
        }
    }

    /// <summary>
    /// Base handling runs first. `InitializeItem` then builds the model from `comp.Id` and
    /// `CompanyGroupId`.
    /// </summary>
    protected override void OnAuthReady()
    {
        base.OnAuthReady();
        InitializeItem();
    }

    /// <summary>
    /// Replaces `ItemModel` with a new item tied to the current company and group, with sale, tax
    /// and status flags at their defaults. The forms receive the new instance on the re-render this
    /// requests.
    /// </summary>
    private void InitializeItem()
    {
        ItemModel = new item
        {
            CompId = comp.Id,
            CompGroupId = CompanyGroupId,

            IsForSale = true,
            IsRawMaterial = false,
            SamePurchaseSaleTax = true,
            StatusRetailActive = true,
            StatusDistributeActive = true,
            GlobalShow = true,
            StatusOnlineActive = true
        };

        StateHasChanged();
    }

    /// <summary>
    /// Stores the cost result for the pricing table and switches the right-hand strip to Pricing
    /// (index 1). The script call is started without awaiting, so the re-render is requested at
    /// once.
    /// </summary>
    private void OnCPCalculated(item result)
    {
        _cpResult = result;
        JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 1 });
        StateHasChanged();
    }

    /// <summary>
    /// Same as the cost handler, but for the selling result. It also shows the Pricing tab.
    /// </summary>
    private void OnSPCalculated(item result)
    {
        _spResult = result;
        JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 1 });
        StateHasChanged();
    }

    /// <summary>
    /// Posts the first form to `CreateNEdit1` and reads the body as a stream, whatever the status.
    /// On success, it parses an item and advances the left strip to Price CP. On failure, it parses
    /// a `Response`, and only a message of exactly "Duplicate" puts an error on the Name field of
    /// form 1. Unlike the other save handlers, this one is not gated on `_firstRenderCompleted`.
    /// </summary>
    private async Task SaveForm1Record(item model)
    {
        await JS.InvokeVoidAsync("ShowLoader");

        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await client.PostAsJsonAsync(ClassName + "/CreateNEdit1", model);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            // `WhenWritingNull` only affects serializing. When reading, the option that matters is
            // case-insensitive property matching.
            var spotT = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });

            if (spotT != null)
            {
                // Copies only the fields the server sets, Id, RowVersion and the four status
                // flags, so the later forms post with the server's values while keeping the user's
                // other edits.
                ItemModel.Id = spotT.Id;
                ItemModel.RowVersion = spotT.RowVersion;
                ItemModel.StatusRetailActive = spotT.StatusRetailActive;
                ItemModel.StatusDistributeActive = spotT.StatusDistributeActive;
                ItemModel.GlobalShow = spotT.GlobalShow;
                ItemModel.StatusOnlineActive = spotT.StatusOnlineActive;
            }

            // If the body parses to null, `ShowDetail` is still true, but the detail condition
            // fails and the panel falls back to the index list.
            ItemDetailModel = spotT;
            ShowDetail = true;
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            // The right strip returns to Detail to show the saved record, and the left strip
            // advances to Price CP, with focus on the cost-before-tax field.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 1 });
            await JS.InvokeVoidAsync("focusElement", "CPBeforeTax");
            StateHasChanged();
        }
        else
        {
            // The error body is parsed as `Response`. Only its `Message` is examined, and a null
            // result simply skips the duplicate check.
            var er = await JsonSerializer.DeserializeAsync<Response>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });
            if (er?.Message == "Duplicate")
            {
                _form1?.AddDuplicateError("Name", "Duplicate Value, Already Exists!");
            }
            if (_firstRenderCompleted) 
            {
                await JS.InvokeVoidAsync("HideLoader");
            }
            StateHasChanged();
        }
    }

    /// <summary>
    /// Posts the cost form to `CreateNEdit2` once the page is ready. On success, it also copies
    /// `CostPriceRv` back, then advances the left strip to Price SP (index 2) and focuses `HSN`. On
    /// failure, it shows an error popup.
    /// </summary>
    private async Task SaveForm2Record(item model)
    {
        if (!_firstRenderCompleted) return;
        await JS.InvokeVoidAsync("ShowLoader");

        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await client.PostAsJsonAsync(ClassName + "/CreateNEdit2", model);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var spotT = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });

            if (spotT != null)
            {
                ItemModel.Id = spotT.Id;
                ItemModel.RowVersion = spotT.RowVersion;
                ItemModel.CostPriceRv = spotT.CostPriceRv;

                ItemModel.StatusRetailActive = spotT.StatusRetailActive;
                ItemModel.StatusDistributeActive = spotT.StatusDistributeActive;
                ItemModel.GlobalShow = spotT.GlobalShow;
                ItemModel.StatusOnlineActive = spotT.StatusOnlineActive;
            }

            ItemDetailModel = spotT;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 2 });
            await JS.InvokeVoidAsync("focusElement", "HSN");

            StateHasChanged();
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
            StateHasChanged();
        }
    }

    /// <summary>
    /// Posts the selling form to `CreateNEdit3` once the page is ready. It copies `SellingPriceRv`
    /// back with the Id, RowVersion and status flags, then moves to Info (index 3).
    /// </summary>
    private async Task SaveForm3Record(item model)
    {
        if (!_firstRenderCompleted) return;
        await JS.InvokeVoidAsync("ShowLoader");

        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await client.PostAsJsonAsync(ClassName + "/CreateNEdit3", model);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var spotT = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });

            if (spotT != null)
            {
                ItemModel.Id = spotT.Id;
                ItemModel.RowVersion = spotT.RowVersion;
                ItemModel.SellingPriceRv = spotT.SellingPriceRv;

                ItemModel.StatusRetailActive = spotT.StatusRetailActive;
                ItemModel.StatusDistributeActive = spotT.StatusDistributeActive;
                ItemModel.GlobalShow = spotT.GlobalShow;
                ItemModel.StatusOnlineActive = spotT.StatusOnlineActive;
            }

            ItemDetailModel = spotT;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 3 });
            await JS.InvokeVoidAsync("focusElement", "HSN");

            StateHasChanged();
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
            StateHasChanged();
        }
    }

    /// <summary>
    /// Posts the info form to `CreateNEdit4`. Unlike the earlier saves, it copies only Id and
    /// RowVersion into the model. It records `SavedItemId` and `SavedItemName`, which makes the
    /// next render show the upload component, then moves to the Image tab (index 4).
    /// </summary>
    private async Task SaveForm4Record(item model)
    {
        if (!_firstRenderCompleted) return;
        await JS.InvokeVoidAsync("ShowLoader");

        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await client.PostAsJsonAsync(ClassName + "/CreateNEdit4", model);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var savedModel = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });

            if (savedModel != null)
            {
                ItemModel.Id = savedModel.Id;
                ItemModel.RowVersion = savedModel.RowVersion;

                // Capture ItemId for image upload
                SavedItemId = savedModel.Id;
                SavedItemName = savedModel.Name;
            }

            ItemDetailModel = savedModel;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 4 });
            StateHasChanged();
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
            StateHasChanged();
        }
    }

    /// <summary>
    /// Fetches the non-deleted images for the current company and item, using `ItemModel.Id` as the
    /// item id. `ResponseHeadersRead` lets the body be streamed while it is parsed. The parsed list
    /// replaces `ImagesList`, and the right strip switches to the image panel (index 2). The
    /// handler does not call `StateHasChanged`, so the refresh comes from the re-render Blazor runs
    /// after an `EventCallback` bound to this component completes.
    /// </summary>
    private async Task LoadImagesList(string val)
    {
        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
        var isDeleted = "No";
        // URL: ItemImage/ImageList/{compId}/{itemId}/{isDeleted}
        var response = await client.GetAsync($"ItemImage/ImageList/{comp.Id}/{ItemModel.Id}/{isDeleted}",
            HttpCompletionOption.ResponseHeadersRead);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var savedModel = await JsonSerializer.DeserializeAsync<List<CalteMex.Models.ViewPos.itemimage>>(result,
              new JsonSerializerOptions
              {
                  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                  PropertyNameCaseInsensitive = true
              });

            ImagesList = savedModel;

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 2 });
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// Deletes the image record through `DeleteSingle/{imageId}/{compId}`. Only when that succeeds
    /// does it remove the stored file by name under "PosItem", using a `JaltaLia` built from the
    /// same `ApiFactory`, and then it reloads the list. If the record deletion fails, the file is
    /// left in place.
    /// </summary>
    private async Task DeleteImage(CalteMex.Models.ViewPos.itemimage image)
    {
        var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await client.GetAsync("ItemImage/DeleteSingle/" + image.Id + "/" + comp.Id,
            HttpCompletionOption.ResponseHeadersRead);

        var result = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var rmvImg = new JaltaLia(ApiFactory);

            await rmvImg.DeleteImage(image.Name, "PosItem");
            await LoadImagesList("Success");
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// Asks the index host to reset and reload page 1 with 25 rows. If the host has not been
    /// created yet, it only re-renders.
    /// </summary>
    private async Task ResetSearchFromIndex()
    {
        if (_indexHost != null)
        {
            await _indexHost.ResetAndReload(1, 25, false);
        }
        StateHasChanged();
    }
}
