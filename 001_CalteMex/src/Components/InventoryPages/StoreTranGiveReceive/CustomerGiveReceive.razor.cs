/*
 * Renders a filter bar with customer search, item search, a from-date input and a to-date input,
 * above a StoreTranList child, and sends the current filters to that child after every pick, clear
 * or date change. Autocomplete runs in browser script. The key handlers pass the option objects
 * built in OnInitialized to initAutoComplete, and the script calls back into the JSInvokable
 * methods through a DotNetObjectReference registered after the first render. The child list is
 * created only on the render after _dataLoaded is set, so _indexHost stays null until then and
 * GetTranList does nothing before it exists.
 */
using CalteMex.Components.Base;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree instead of a Razor template, so the element ids
    /// used below must match the ids passed to the script calls.
    /// </summary>
    public class CustomerGiveReceive : BasePage
    {
        /// <summary>
        /// Used by both JSInvokable fetch methods to run the autocomplete lookups that the script
        /// requests.
        /// </summary>
        [Inject] public AutocompleteService AutocompleteService { get; set; }
        /// <summary>
        /// Holds the visible search texts and the picked ids that the inputs bind to; it starts as
        /// a new instance so the bindings never read a null model.
        /// </summary>
        [Parameter]
        public Models.ViewPos.storetran TranModel2 { get; set; } = new Models.ViewPos.storetran();
        /// <summary>
        /// Passed to the child list on each render and overwritten by customer picks and clears, so
        /// it follows the current selection rather than only the caller's value.
        /// </summary>
        [Parameter] public string CustomerId { get; set; }
        [Parameter] public string ItemId { get; set; }
        /// <summary>
        /// StartDate and EndDate are filled by DateChanged from the date inputs' text; null means
        /// that bound is not filtered.
        /// </summary>
        [Parameter] public DateTime? StartDate { get; set; }
        [Parameter] public DateTime? EndDate { get; set; }

        private List<Models.ViewPos.storetran> UserTranList = new List<Models.ViewPos.storetran>();

        private int pagenoselect = 1;
        private int pagesize = 25;

        /// <summary>
        /// Reference to the rendered child list, captured by AddComponentReferenceCapture; it is
        /// null until _dataLoaded lets the list render.
        /// </summary>
        private StoreTranList? _indexHost;
        /// <summary>
        /// False during the first render so the child list is not built then; OnAfterRenderAsync
        /// sets it and requests a second render.
        /// </summary>
        private bool _dataLoaded;
        /// <summary>
        /// Handle that the script uses to call the JSInvokable methods; created on the first render
        /// and released in Dispose.
        /// </summary>
        private DotNetObjectReference<CustomerGiveReceive>? _dotNetRef = default;

        /// <summary>
        /// Shared by the two search labels; the date labels carry their own class strings inside
        /// their markup.
        /// </summary>
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// Sequence numbers are fixed constants, so the diff can match elements between renders;
        /// keep each one unique and unchanged when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxWp");

            // Customer search
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "FxWhFl25 Pg2 MnTp5 MnBm5");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "PnRe Wh100p");
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "id", "SearchCustomer_RHS");
            builder.AddAttribute(8, "type", "text");
            builder.AddAttribute(9, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(10, "placeholder", GetDisplayName(typeof(Models.ViewPos.storetran), "SearchCustomer"));
            builder.AddAttribute(11, "autocomplete", "off");
            // onchange fires when the field loses focus after an edit; ClearCustomerSelection_RHS
            // keeps the pick only if the text still equals the picked name.
            builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearCustomerSelection_RHS));
            builder.AddAttribute(13, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyUp_RHS));
            builder.AddAttribute(14, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyDown_RHS));
            builder.AddAttribute(15, "value", BindConverter.FormatValue(TranModel2.SearchCustomer));
            // The oninput binder copies each keystroke into SearchCustomer before keyup fires, so
            // the keyup handler sends the current text to the script.
            builder.AddAttribute(16, "oninput", EventCallback.Factory.CreateBinder(this, value => TranModel2.SearchCustomer = value, TranModel2.SearchCustomer));
            // Marks "value" as the attribute the binder updates, as @bind does, so the renderer
            // tracks the element's live value instead of overwriting it.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n            ");
            builder.OpenElement(18, "input");
            // Hidden field holding the picked customer id; it is set from OnCustomerSelected_RHS
            // through the model rather than by typing.
            builder.AddAttribute(19, "id", "Fk_Lr_Customer_Name_RHS");
            builder.AddAttribute(20, "type", "hidden");
            builder.AddAttribute(21, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(22, "autocomplete", "off");
            builder.AddAttribute(23, "required");
            builder.AddAttribute(24, "value", BindConverter.FormatValue(TranModel2.Fk_Lr_Customer_Name));
            builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder(this, value => TranModel2.Fk_Lr_Customer_Name = value, TranModel2.Fk_Lr_Customer_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n\r\n            ");
            builder.OpenElement(27, "label");
            builder.AddAttribute(28, "class", LabelClass);
            builder.AddContent(29, GetDisplayName(typeof(Models.ViewPos.storetran), "SearchCustomer"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n\r\n    ");

            // Item search
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "FxWhFl25 Pg2 MnTp5 MnBm5");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "PnRe Wh100p");
            builder.OpenElement(35, "input");
            builder.AddAttribute(36, "id", "SearchItem_RHS");
            builder.AddAttribute(37, "type", "text");
            builder.AddAttribute(38, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(39, "placeholder", GetDisplayName(typeof(Models.ViewPos.storetran), "SearchItem"));
            builder.AddAttribute(40, "autocomplete", "off");
            builder.AddAttribute(41, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearItemSelection_RHS));
            builder.AddAttribute(42, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyUp_RHS));
            builder.AddAttribute(43, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyDown_RHS));
            builder.AddAttribute(44, "value", BindConverter.FormatValue(TranModel2.SearchItem));
            builder.AddAttribute(45, "oninput", EventCallback.Factory.CreateBinder(this, value => TranModel2.SearchItem = value, TranModel2.SearchItem));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(46, "\r\n\r\n            ");
            builder.OpenElement(47, "input");
            builder.AddAttribute(48, "id", "Fk_Item_Name_RHS");
            builder.AddAttribute(49, "type", "hidden");
            builder.AddAttribute(50, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(51, "autocomplete", "off");
            builder.AddAttribute(52, "required");
            builder.AddAttribute(53, "value", BindConverter.FormatValue(TranModel2.Fk_Item_Name));
            builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, value => TranModel2.Fk_Item_Name = value, TranModel2.Fk_Item_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(55, "\r\n\r\n            ");
            builder.OpenElement(56, "label");
            builder.AddAttribute(57, "class", LabelClass);
            builder.AddContent(58, GetDisplayName(typeof(Models.ViewPos.storetran), "SearchItem"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n\r\n    ");

            // From date
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "FxWhFl25 Pg2 MnTp5 MnBm5 DyFx FxDnCn");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(64, "input");
            builder.AddAttribute(65, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(66, "placeholder", "From Date");
            // The date inputs are readonly and filled by the calendar that CT.CeCr sets up; their
            // change runs DateChanged, which reads both inputs again.
            builder.AddAttribute(67, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, DateChanged));
            builder.AddAttribute(68, "autocomplete", "off");
            builder.AddAttribute(69, "id", "StartDate");
            builder.AddAttribute(70, "readonly");
            builder.AddAttribute(71, "data-val", "true");
            builder.AddAttribute(72, "data-val-required", "The Date is required.");
            // Displays TranModel2.CreatedOn, while the filter itself uses StartDate, which
            // DateChanged parses from the input's text.
            builder.AddAttribute(73, "value", BindConverter.FormatValue(TranModel2.CreatedOn));
            builder.AddAttribute(74, "oninput", EventCallback.Factory.CreateBinder(this, value => TranModel2.CreatedOn = value, TranModel2.CreatedOn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(75, "\r\n\r\n            ");
            // Inline onclick calls the page script Empty with the input id; it is plain markup,
            // not a Blazor event, so no C# handler runs from it.
            builder.AddMarkupContent(76, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('StartDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n            ");
            builder.AddMarkupContent(77, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date</label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(78, "\r\n\r\n    ");

            // To date
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "FxWhFl25 Pg2 MnTp5 MnBm5 DyFx FxDnCn");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(83, "input");
            builder.AddAttribute(84, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(85, "placeholder", "To Date");
            builder.AddAttribute(86, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, DateChanged));
            builder.AddAttribute(87, "autocomplete", "off");
            builder.AddAttribute(88, "id", "EndDate");
            builder.AddAttribute(89, "readonly");
            builder.AddAttribute(90, "data-val", "true");
            builder.AddAttribute(91, "data-val-required", "The Date is required.");
            builder.AddAttribute(92, "value", BindConverter.FormatValue(TranModel2.ModifiedOn));
            builder.AddAttribute(93, "oninput", EventCallback.Factory.CreateBinder(this, value => TranModel2.ModifiedOn = value, TranModel2.ModifiedOn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(94, "\r\n\r\n            ");
            builder.AddMarkupContent(95, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('EndDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n            ");
            builder.AddMarkupContent(96, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date</label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(97, "\r\n");

            // Transaction list
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "id", "StoreTranList");
            // Skipped on the first render; after OnAfterRenderAsync sets _dataLoaded, the list is
            // built with the current customer, item and date parameters.
            if (_dataLoaded)
            {
                builder.OpenComponent<StoreTranList>(100);
                builder.AddComponentParameter(101, "ModelType", typeof(Models.ViewPos.storetran));
                builder.AddComponentParameter(102, "ClassName", "storetran");
                builder.AddComponentParameter(103, "IsDeletedList", false);
                builder.AddComponentParameter(104, "CustomerId", CustomerId);
                builder.AddComponentParameter(105, "ItemId", ItemId);
                builder.AddComponentParameter(106, "StartDate", StartDate);
                builder.AddComponentParameter(107, "EndDate", EndDate);
                // Lets the child list call back into ResetSearchFromIndex on this component.
                builder.AddComponentParameter(108, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Stores the child instance so GetTranList and ResetSearchFromIndex can call it
                // directly.
                builder.AddComponentReferenceCapture(109, value => _indexHost = (StoreTranList)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The order matters: set _dataLoaded and queue a render so the list appears, then create
        /// the handle and register it for both search inputs, then set up the calendar on the two
        /// date inputs.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();

                _dotNetRef = DotNetObjectReference.Create(this);

                // Registers the handle under each input id so the script can route callbacks for
                // that input to this component.
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchItem_RHS", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchCustomer_RHS", _dotNetRef);

                // FromDateId and ToDateId must match the readonly inputs' ids "StartDate" and
                // "EndDate", or the calendar cannot find the fields that DateChanged reads.
                await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    FromToDateIds = new { FromDateId = "StartDate", ToDateId = "EndDate" },
                    FromDateIconClass = "CT-ArrowRightCircleSolid",
                    ToDateIconClass = "CT-ArrowLeftCircleSolid",
                    ContainerStyle = new
                    {
                        Width = "70vw",
                        Height = "250px",
                        MaxHeight = "300px"
                    },
                    Offset = new { X = 364, Y = 0 },
                    CalendarStyle = "FxCr FtSe10 CrBe",
                    CallbackType = new
                    {
                        Type = "RenderBody"
                    }
                });
            }
        }
        /// <summary>
        /// Called by the child list; if the child has been captured, it is asked to reset and
        /// reload page 1 with 25 rows of non-deleted records, then this component re-renders.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost is not null)
            {
                await _indexHost.ResetAndReload(
                    pageNo: 1,
                    pageSize: 25,
                    isDeleted: false);
            }
            StateHasChanged();
        }
        private object _options_RHS;
        private object _options_RHS1;

        /// <summary>
        /// Builds the option objects once; InputId must equal the rendered input id and
        /// RenderBodyFuncName names the JSInvokable fetch method that the script calls for results.
        /// </summary>
        protected override void OnInitialized()
        {
            _options_RHS = new
            {
                LikeNo = 1,
                InputId = "SearchItem_RHS",
                RenderBodyFuncName = "SearchItemNameUI_RHS",
                JsInitVars = new { CompId = "CompId" },
                SelectAll = false,
                apiname = "APIPos",
                apiurl = $"Item/SearchItemName",
                DotNetMethodName = "ItemNameSearch2"
            };
            _options_RHS1 = new
            {
                LikeNo = 1,
                InputId = "SearchCustomer_RHS",
                RenderBodyFuncName = "SearchCustomerNameUI_RHS",
                JsInitVars = new { CompId = "CompId" },
                SelectAll = false,
                apiname = "APILedger",
                apiurl = $"Customer/SearchCustomer",
                DotNetMethodName = "CustomerNameSearch_RHS"
            };
        }
        /// <summary>
        /// Shape of a pick sent from the script: Id goes to the hidden field, Text to the visible
        /// input.
        /// </summary>
        public record SelectedItemDto(string Id, string Text);

        /// <summary>
        /// Sends the item options, the current text and the pressed key to the script on every key
        /// release.
        /// </summary>
        private async Task ItemHandleKeyUp_RHS(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options_RHS, TranModel2.SearchItem, e.Key);
        }
        /// <summary>
        /// A Tab moves focus away, so its keyup lands on the next element; catching it on keydown
        /// lets the autocomplete still see it.
        /// </summary>
        private async Task ItemHandleKeyDown_RHS(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options_RHS, TranModel2.SearchItem, "Tab");
            }
        }
        /// <summary>
        /// Called by the script with the apiname and apiurl from the options; the fetch itself is
        /// done by AutocompleteService.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> SearchItemNameUI_RHS(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }

        /// <summary>
        /// Records the pick in the model and remembers its text. For example, picking Id "17", Text
        /// "Widget" sets _pickedItem to "Widget", so the onchange that follows sees "Widget" and
        /// keeps the pick. The list is then reloaded with the customer id already held.
        /// </summary>
        [JSInvokable("OnItemSelected_RHS")]
        public async Task OnItemSelected_RHS(SelectedItemDto item)
        {
            TranModel2.Fk_Item_Name = item.Id;
            TranModel2.SearchItem = item.Text;
            _pickedItem = item.Text;
            ItemId = item.Id;
            GetTranList(TranModel2.Fk_Lr_Customer_Name, item.Id, StartDate, EndDate);
        }
        /// <summary>
        /// Same as the item keyup handler, but with the customer options.
        /// </summary>
        private async Task CustomerHandleKeyUp_RHS(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options_RHS1, TranModel2.SearchCustomer, e.Key);
        }
        /// <summary>
        /// Catches Tab on keydown for the same reason as the item handler.
        /// </summary>
        private async Task CustomerHandleKeyDown_RHS(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options_RHS1, TranModel2.SearchCustomer, "Tab");
            }
        }
        /// <summary>
        /// Customer counterpart of SearchItemNameUI_RHS; apiname and apiurl come from
        /// _options_RHS1.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> SearchCustomerNameUI_RHS(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }

        /// <summary>
        /// Mirrors OnItemSelected_RHS for customers and keeps the item id already held when
        /// reloading.
        /// </summary>
        [JSInvokable("OnCustomerSelected_RHS")]
        public async Task OnCustomerSelected_RHS(SelectedItemDto item)
        {
            TranModel2.Fk_Lr_Customer_Name = item.Id;
            TranModel2.SearchCustomer = item.Text;
            _pickedCustomer = item.Text;
            CustomerId = item.Id;
            GetTranList(item.Id, TranModel2.Fk_Item_Name, StartDate, EndDate);
        }

        /// <summary>
        /// Reads the inputs through script because the calendar writes them directly in the page,
        /// so no binder has reported the new text. An empty or unparsable value such as "" fails
        /// TryParse and clears that bound to null; parsing uses the current culture.
        /// </summary>
        private async Task DateChanged(ChangeEventArgs e)
        {
            // ✅ Pulling updated values
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "StartDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "EndDate");

            // ✅ Converting to DateTime?
            if (DateTime.TryParse(fromDateStr, out var parsedFromDate))
                StartDate = parsedFromDate;
            else
                StartDate = null;

            if (DateTime.TryParse(toDateStr, out var parsedToDate))
                EndDate = parsedToDate;
            else
                EndDate = null;

            await GetTranList(TranModel2.Fk_Lr_Customer_Name, TranModel2.Fk_Item_Name, StartDate, EndDate);

        }
        /// <summary>
        /// The parameters shadow the component's CustomerId, ItemId, StartDate and EndDate. A null
        /// id becomes "No", so a picked customer "5" with no item loads ItemId "No"; an empty
        /// string is passed unchanged. The load always asks for page 1 with 25 rows.
        /// </summary>
        public async Task GetTranList(string? CustomerId, string? ItemId, DateTime? StartDate, DateTime? EndDate)
        {
            if (CustomerId == null) { CustomerId = "No"; }

            if (ItemId == null) { ItemId = "No"; }

            if (_dataLoaded && _indexHost != null)
            {
                await _indexHost.LoadIndexData(PgNo: 1, PageSize: 25, IsDeleted: false,
                                                CustomerId: CustomerId,
                                                ItemId: ItemId,
                                                StartDate: StartDate,
                                                EndDate: EndDate);
            }
        }
        /// <summary>
        /// The texts of the last picked item and customer: the browser reports a change when the
        /// picked text has replaced what was typed, and that change keeps the pick.
        /// </summary>
        private string _pickedItem;
        private string _pickedCustomer;

        /// <summary>
        /// When the text differs from the last pick, for example "Wid" typed after picking
        /// "Widget", the item id and text are cleared and the list reloads without an item filter.
        /// </summary>
        private async Task ClearItemSelection_RHS(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedItem) return;
            TranModel2.Fk_Item_Name = null;
            TranModel2.SearchItem = null;
            ItemId = null;
            GetTranList(TranModel2.Fk_Lr_Customer_Name, ItemId, StartDate, EndDate);

        }
        /// <summary>
        /// Customer counterpart of ClearItemSelection_RHS; the cleared CustomerId is null, so
        /// GetTranList sends "No".
        /// </summary>
        private async Task ClearCustomerSelection_RHS(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedCustomer) return;
            TranModel2.Fk_Lr_Customer_Name = null;
            TranModel2.SearchCustomer = null;
            CustomerId = null;
            GetTranList(CustomerId, TranModel2.Fk_Item_Name, StartDate, EndDate);
        }
        /// <summary>
        /// Releases the handle from the first render; the null check covers a component that was
        /// never rendered.
        /// </summary>
        public void Dispose() => _dotNetRef?.Dispose();
    }
}
