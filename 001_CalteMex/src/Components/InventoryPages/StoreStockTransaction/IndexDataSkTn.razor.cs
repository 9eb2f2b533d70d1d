using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;

namespace CalteMex.Components.InventoryPages.StoreStockTransaction
{
    /// <summary>
    /// The list grid of the inventory entries (stock transactions here; the give/receive and
    /// issue/receive grids derive from it): record count, search chips, paging and page size, CSV of
    /// all rows or of the page, a column search row, the row actions (star, detail; delete and
    /// revert in the deleted list) and the bulk actions. Every reload goes through the host's
    /// callbacks.
    /// </summary>
    public class IndexDataSkTn<TModel> : BasePage
    {
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();
        [Parameter] public bool IsDeletedList { get; set; }
        [Parameter] public EventCallback OnBtnInDetail { get; set; }
        [Parameter] public EventCallback OnBtnInIndexData { get; set; }
        [Parameter] public EventCallback ResetSearch { get; set; }
        [Parameter] public EventCallback<TableSearchArgs> TableSearch { get; set; }
        [Parameter] public EventCallback<CsPaging> PaginationPgNo { get; set; }
        /// <summary>
        /// The stock transaction type of the list; the CSV of all rows takes only that type.
        /// </summary>
        [Parameter] public string TranTypeId { get; set; }

        [Inject] private UserClippedDataService ClippedDataState { get; set; }
        [Inject] private UserCsvStateService CsvState { get; set; }

        protected string ClassName => typeof(TModel).Name;
        private TModel DetailModel;
        private int pagenoselect = 1;
        private int pagesize = 25;
        /// <summary>
        /// Keyed by property name; the column search inputs write here and the table search reads it.
        /// </summary>
        private readonly Dictionary<string, string> SearchValues = new();

        private const string ChipClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string ActionClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string PageBoxClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";

        private bool CanExtractData => AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

        private static string Tooltip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        private static PropertyInfo[] VisibleProps => typeof(TModel).GetProperties()
            .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
            .ToArray();

        /// <summary>
        /// The address of the list itself: its page brings back the live list from page 1 when it is
        /// opened again (Reset, the Deleted Data tag).
        /// </summary>
        protected virtual void NavigateToIndex() => Nav.NavigateTo(Nav.Uri);

        /// <summary>
        /// All rows of the list (page size and page 0), for the CSV of all data.
        /// </summary>
        protected virtual string AllDataUrl => $"{ClassName}/Index/{comp.Id}/0/0/false/{TranTypeId}";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var paging = Model?.Paging1 ?? new CsPaging();
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

            builder.AddMarkupContent(7, $"<div class=\"DyIeBk\"><div class=\"LtSeNe DyFx Mn0 Pg0\"><div class=\"Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn\"><a id=\"NetRecords\" class=\"PgTpBm3 PgLtRt5 FtSe18 FtWt400\"><i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;{paging.NetRecords}</a></div></div></div>");
            if (!IsDeletedList && CanExtractData)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(10, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe CrurPr VwOyDp");
                builder.AddAttribute(11, "ot", Tooltip("Download All Data in Csv"));
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(13, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
            }

            // Search chips: each one leaves its search
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "DyIeBk");
            if (IsDeletedList)
                RenderChip(builder, 16, "Deleted Data", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
            var chip = paging.CurrentSearchType switch { "DateList" => "Date Search", "TableList" => "Table Search", "FilterList" => "Filter Search", _ => null };
            if (chip != null)
                RenderChip(builder, 17, chip, EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            builder.CloseElement();

            // Pagination
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "FxGw1 DyFx FxJyCtFxEd LtSeNe");
            if (paging.ShowPagePreviousLink)
                RenderPageLink(builder, 20, paging.PageNumberSelected - 1, "<i class=\"CT-ArrowLeftCircleSolid\"></i>", false);
            for (int c = 0; c < paging.PageSelectButtonCount; c++)
                RenderPageLink(builder, 21, paging.PageStartNumber + c, (paging.PageStartNumber + c).ToString(), paging.PageStartNumber + c == paging.PageNumberSelected);
            if (paging.ShowPageNextLink)
                RenderPageLink(builder, 22, paging.PageNumberSelected + 1, "<i class=\"CT-ArrowRightCircleSolid\"></i>", false);
            builder.CloseElement();

            // CSV of the page and the page size
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "FxGw1 DyFx FxJyCtFxEd");
            if (CanExtractData)
                builder.AddMarkupContent(25, $"<div id=\"DownloadExcel\" class=\"Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe CrurPr MnRt3 VwOyDp\" ot='{Tooltip("Download Current Page Csv")}' onclick=\"DownloadCsv('{paging.CurrentControllerName}-Data','IndexTable');\"><i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i></div>");
            builder.OpenElement(26, "select");
            builder.AddAttribute(27, "id", "PageSizeSelect");
            builder.AddAttribute(28, "style", "width:max-content;");
            builder.AddAttribute(29, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            builder.AddAttribute(30, "value", BindConverter.FormatValue(paging.PageRecordSize));
            // A new page size starts again at page 1, since the old page may lie beyond the last one.
            builder.AddAttribute(31, "onchange", EventCallback.Factory.CreateBinder<int>(this, async value =>
            {
                paging.PageRecordSize = value;
                await GoToPage(1);
            }, paging.PageRecordSize));
            builder.SetUpdatesAttributeName("value");
            foreach (int size in paging.PageSizeSelectList)
            {
                if (paging.PageRecordSize == size)
                    pagesize = size;
                builder.OpenElement(32, "option");
                builder.AddAttribute(33, "value", size);
                builder.AddContent(34, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Table with the column search row
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "OwXAo OwYAo HtMx70vh");
            builder.OpenComponent<EditForm>(37);
            builder.AddComponentParameter(38, "Model", Model?.Data1 ?? new List<TModel>());
            builder.AddComponentParameter(39, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect)));
            builder.AddComponentParameter(40, "id", "TableSearchID");
            builder.AddComponentParameter(41, "ChildContent", (RenderFragment<EditContext>)(context => RenderTable));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "id", "DetailPopUp2");
            builder.AddAttribute(44, "class", "ModalCT DyNe");
            builder.AddMarkupContent(45, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "PgTp15 PgBm20");
            builder.AddAttribute(48, "id", "DetailShowDv");
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(49);
                builder.AddComponentParameter(50, "DetailModel", DetailModel);
                builder.AddComponentParameter(51, "OnBtnInDetail", OnBtnInDetail);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "id", "IndexTable");
            builder.AddAttribute(2, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(3, "thead");
            builder.AddAttribute(4, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.OpenElement(5, "tr");
            builder.AddAttribute(6, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            // Action header: select all, the bulk actions, reset and search; the status and star
            // actions wait behind the More button.
            builder.OpenElement(7, "th");
            builder.AddAttribute(8, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr");
            builder.AddMarkupContent(11, "<span class=\"CrBdTe80Lt BrRs8 PgTp3 PgLtRt2 BxSwCrGy FtSe14 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            if (IsDeletedList)
            {
                RenderAction(builder, 12, "BulkDeleteBtn", "Delete Bulk Entries", "CT-DeletePageSolid", () => DeleteOrRevertBulk("DeleteSelected", "To delete the selected entries!"));
                RenderAction(builder, 13, "BulkRevertBtn", "Revert Bulk Entries", "CT-CommentLeftSolid", () => DeleteOrRevertBulk("RevertSelected", "To Revert the selected entries!"));
            }
            else
            {
                RenderAction(builder, 14, "BulkDeleteBtnTemp", "Delete Bulk Entries", "CT-DeletePageSolid", () => BulkAction("DeleteSelectedTemp", "deletetemp"));
            }
            RenderAction(builder, 15, "RefreshIndexBtn", "Reset", "CT-RefreshArrowLine", () => { NavigateToIndex(); return Task.CompletedTask; });
            builder.AddMarkupContent(16, $"<a id=\"ClearDocumentBtn\" class=\"{ActionClass}\" ot='{Tooltip("Clear Document")}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            RenderAction(builder, 17, "SearchRightSolidBtn", "Search Entries", "CT-SearchRightSolid", () => SearchTableWiseData(pagesize, 1));
            if (!IsDeletedList)
                builder.AddMarkupContent(18, $"<a id=\"ShowMoreBtn\" class=\"{ActionClass}\" ot='{Tooltip("Click to See More Options")}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
            builder.CloseElement();
            if (!IsDeletedList)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                builder.AddAttribute(21, "style", "display:none;");
                RenderAction(builder, 22, "BulkVerifyBtn", "Verify Bulk Entries", "CT-VerifySolid", () => BulkAction("VerifyUnverifySelected", "verify"));
                RenderAction(builder, 23, "BulkUnverifyBtn", "Unverify Bulk Entries", "CT-VerifyNotSolid", () => BulkAction("VerifyUnverifySelected", "unverify"));
                RenderAction(builder, 24, "BulkActiveBtn", "Active Bulk Entries", "CT-BulbOn", () => BulkAction("ActiveInactiveSelected", "active"));
                RenderAction(builder, 25, "BulkInactiveBtn", "Inactive Bulk Entries", "CT-BulbOff", () => BulkAction("ActiveInactiveSelected", "inactive"));
                RenderAction(builder, 26, "BulkStartBtn", "Star Mark Bulk Entries", "CT-StarSolid", () => StarUnstarAction("star", "", ""));
                RenderAction(builder, 27, "BulkUnstartBtn", "Unstar Mark Bulk Entries", "CT-UnstarSolid", () => StarUnstarAction("unstar", "", ""));
                builder.AddMarkupContent(28, $"<a id=\"HideMoreBtn\" class=\"{ActionClass}\" ot='{Tooltip("Click to Hide More Options")}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a>");
                builder.CloseElement();
            }
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                if (!SearchValues.ContainsKey(prop.Name))
                    SearchValues[prop.Name] = "";
                var name = prop.Name;
                builder.OpenElement(34, "th");
                builder.AddAttribute(35, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "TxBxCnAeCr");
                builder.OpenElement(38, "input");
                builder.AddAttribute(39, "class", "inputBox TtBx");
                builder.AddAttribute(40, "type", "text");
                builder.AddAttribute(41, "id", "Ix" + name);
                builder.AddAttribute(42, "placeholder", GetDisplayName(prop));
                builder.AddAttribute(43, "autocomplete", "off");
                builder.AddAttribute(44, "value", SearchValues[name]);
                builder.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[name] = value, SearchValues[name]));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(46, "tbody");
            builder.AddAttribute(47, "id", "CommonData");
            foreach (var item in Model?.Data1 ?? new List<TModel>())
            {
                var idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
                var nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString() ?? idValue;
                var starred = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool? == true;
                builder.OpenElement(48, "tr");
                builder.AddAttribute(49, "class", "Wh100p");
                builder.OpenElement(50, "td");
                builder.AddAttribute(51, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "DyFx");
                builder.AddMarkupContent(54, $"<span class=\"CrBdTe80Lt BrRs8 PgTp3 PgLtRt2 BxSwCrGy FtSe14 MnRt8 MnLt5\"><input type=\"checkbox\" ClipStatus=\"{(starred ? "Selected" : "UnSelected")}\" data-id=\"{idValue}\" value=\"{idValue}\" name=\"{nameValue}\" class=\"CTIndexCheckbox\"></span>");
                if (IsDeletedList)
                {
                    RenderAction(builder, 55, "DeleteBtn-" + idValue, "Delete Entry", "CT-DeletePageSolid", () => DeleteOrRevertSingle("DeleteSingle", idValue, "To Delete This Entry!"));
                    RenderAction(builder, 56, "RevertBtn-" + idValue, "Revert Entry", "CT-CommentLeftSolid", () => DeleteOrRevertSingle("RevertSingle", idValue, "To Revert This Entry!"));
                }
                else
                {
                    if (starred)
                        RenderAction(builder, 57, "UnstarMarkBtn-" + idValue, "Mark Unstar the Entry", "CT-StarSolid", () => StarUnstarAction("unstar", idValue, nameValue));
                    else
                        RenderAction(builder, 58, "StarMarkBtn-" + idValue, "Mark Star the Entry", "CT-UnstarSolid", () => StarUnstarAction("star", idValue, nameValue));
                    RenderAction(builder, 59, "DetailBtn-" + idValue, "Data Detail", "CT-DetailLine FtWt800", () => LoadDetail(idValue));
                }
                builder.CloseElement();
                builder.CloseElement();
                foreach (var prop in VisibleProps)
                {
                    builder.OpenElement(60, "td");
                    builder.AddAttribute(61, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddAttribute(62, "data-label", GetDisplayName(prop));
                    builder.AddContent(63, Format(prop, prop.GetValue(item)));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private static string Format(PropertyInfo prop, object value) => value switch
        {
            null => "",
            DateTime date => date.ToString(prop.GetCustomAttribute<ListFieldDateFormatAttribute>()?.Format ?? "dd-MMM-yyyy hh:mm tt"),
            _ => value.ToString()
        };

        private void RenderChip(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", ChipClass);
            builder.AddAttribute(3, "onclick", onClick);
            builder.AddMarkupContent(4, text + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPageLink(RenderTreeBuilder builder, int sequence, int pageNo, string markup, bool active)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", active ? PageBoxClass + " TePgBnAe" : PageBoxClass);
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400 CrurPr");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNo)));
            builder.AddMarkupContent(5, markup);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderAction(RenderTreeBuilder builder, int sequence, string id, string tooltip, string icon, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "class", ActionClass);
            builder.AddAttribute(3, "ot", Tooltip(tooltip));
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(5, "<i class=\"" + icon + "\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        private async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
                Model.Paging1.CurrentSearchType = "AllList";
            await ResetSearch.InvokeAsync();
        }

        /// <summary>
        /// The page size, page and search type go to the host, which repeats the list or search
        /// that produced this page.
        /// </summary>
        private async Task GoToPage(int pageNo)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagenoselect = pageNo;
            await PaginationPgNo.InvokeAsync(new CsPaging
            {
                PageRecordSize = Model.Paging1.PageRecordSize,
                PageNumberSelected = pageNo,
                CurrentSearchType = Model.Paging1.CurrentSearchType
            });
        }

        /// <summary>
        /// A model with the column search values filled in (blank = no filter) goes to the host's table
        /// search; CompId is always the current company.
        /// </summary>
        private async Task SearchTableWiseData(int pageRecordSize, int pageNumberSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            TModel searchModel = Activator.CreateInstance<TModel>();
            foreach (var prop in typeof(TModel).GetProperties().Where(p => p.CanWrite && SearchValues.ContainsKey(p.Name)))
            {
                var value = SearchValues[prop.Name];
                if (string.IsNullOrWhiteSpace(value))
                    continue;
                var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                object converted = type == typeof(string) ? value
                    : type == typeof(int) ? (int.TryParse(value, out var i) ? i : 0)
                    : type == typeof(decimal) ? (decimal.TryParse(value, out var d) ? d : 0m)
                    : type == typeof(DateTime) ? (DateTime.TryParse(value, out var t) ? t : DateTime.MinValue)
                    : type == typeof(bool) ? value == "1" || (bool.TryParse(value, out var b) && b)
                    : null;
                if (converted != null)
                    prop.SetValue(searchModel, converted);
            }
            typeof(TModel).GetProperty("CompId")?.SetValue(searchModel, comp.Id);

            await TableSearch.InvokeAsync(new TableSearchArgs { Model = searchModel, PageNumberSelected = pageNumberSelected, PageRecordSize = pageRecordSize, IsDeletedList = IsDeletedList });
        }

        private async Task LoadDetail(string id)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/Details/{id}/{comp.Id}");
            if (response.IsSuccessStatusCode)
            {
                DetailModel = await response.Content.ReadFromJsonAsync<TModel>(ReadOptions);
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.CePp", new { id = "DetailPopUp2", option = 0, classnames = new { classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" } });
                await JS.InvokeVoidAsync("HideLoader");
            }
            else
            {
                await ShowFailure(response);
            }
        }

        /// <summary>
        /// A row button stars or unstars that row; the bulk buttons take the checked rows.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name)
        {
            var selected = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
                selected.Add(idValue, name ?? "");
            else
                selected = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
            if (selected == null || selected.Count == 0)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var starUnstar = new StarUnstar { CreatedBy = UserId };
            string url;
            if (type == "star")
            {
                starUnstar.Id = selected;
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                starUnstar.UnStarId = selected.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync(url, starUnstar);
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Temp-delete, verify/unverify or active/inactive of the checked rows.
        /// </summary>
        private async Task BulkAction(string action, string actionType)
        {
            var ids = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (ids == null || ids.Count == 0)
                return;
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/{action}?compId={comp.Id}&ActionType={actionType}", ids);
            await AfterAction(response);
        }

        private async Task DeleteOrRevertBulk(string action, string question)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", question))
                return;
            var ids = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (ids == null || ids.Count == 0)
                return;
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/{action}?compId={comp.Id}", ids);
            await AfterAction(response);
        }

        private async Task DeleteOrRevertSingle(string action, string id, string question)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", question))
                return;
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/{action}/{id}/{comp.Id}");
            await AfterAction(response);
        }

        private async Task AfterAction(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                await ShowFailure(response);
            }
        }

        /// <summary>
        /// The refusal codes of the APIs become their messages; anything else is the error popup.
        /// </summary>
        private async Task ShowFailure(HttpResponseMessage response)
        {
            Response message = null;
            try { message = await response.Content.ReadFromJsonAsync<Response>(ReadOptions); }
            catch (Exception) { }
            var text = message?.Message switch
            {
                "DeleteStop" or "GlobalItem" => "Sytem Entry, Can't be Del !",
                "VerifedItem" => "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!",
                "NotFound" => "Entry Could not be Found !",
                _ => null
            };
            await JS.InvokeVoidAsync("HideLoader");
            if (text != null)
                await JS.InvokeVoidAsync("ErrorMessage", text);
            else
                await JS.InvokeVoidAsync("PopUpError");
        }

        /// <summary>
        /// Every row of the list goes to the file API as a CSV file, which the browser then downloads.
        /// </summary>
        private async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName))).GetAsync(AllDataUrl);
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var rows = (await response.Content.ReadFromJsonAsync<GenericPagedResult<TModel>>(ReadOptions))?.ListDataResult ?? new List<TModel>();
            var created = Convert.ToDateTime(new CountryTime().GetTime(Country)).ToString(@"dd,MMM,yyyy_HH-mm-ss");
            var fileName = ClassName + "_" + created + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
            if (await new JaltaLia(ApiFactory).GenericUploadAuthFiles(rows, fileName, UserId) == "Done")
            {
                await JS.InvokeVoidAsync("downloadFileFromUrl", APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName);
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }
    }
}
