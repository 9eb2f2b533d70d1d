/*
 * Renders a Blazor edit form for the selling-price and sales-tax part of a glitem, and keeps its
 * before-tax and after-tax selling prices in step while the user edits discounts, tax picks and
 * apply orders. Bindings write straight into the parent's ItemModel. Blur and change handlers then
 * reach SPCal, which copies the selling fields into a fresh glitem, runs GetItemSP on that copy,
 * writes back only the two prices and passes the full result to OnSPCalculated. Dropdown options
 * come from FormDropdownService2 after a render, once IsJsReady is set and both company ids are
 * present, and are kept per property name in _dropdowns for the render tree and the rate lookup.
 * Sale tax rows two to four are shown or hidden through SaleTaxVisibility, and Submit hands
 * ItemModel to OnSave only while IsJsReady holds.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    /// <summary>
    /// Derives from BasePage. JS, Nav, LayoutState, comp and GetDisplayName are used here without
    /// being declared in this class, so they come from that base.
    /// </summary>
    public class CreateOrEditGlobalItem3 : BasePage
    {
        /// <summary>
        /// Options per glitem property name, filled only by LoadDropdownsAsync. The render tree
        /// reads each list with TryGetValue, so until the first load each select shows just its
        /// placeholder option. UpdateTaxRate reads the "TaxRate" entry as a lookup table from a tax
        /// id to its rate text.
        /// </summary>
        private readonly Dictionary<string, List<DropDownItem>> _dropdowns
            = new();
        /// <summary>
        /// Owned by the parent and edited in place by bindings and handlers. The default instance
        /// keeps the first render from dereferencing null when the parent passes nothing.
        /// </summary>
        [Parameter]
        public glitem ItemModel { get; set; } = new glitem();
        /// <summary>
        /// Raised by Submit with the live ItemModel, after form validation has passed and only when
        /// IsJsReady is true.
        /// </summary>
        [Parameter] public EventCallback<glitem> OnSave { get; set; }
        /// <summary>
        /// Rebuilt only when the ItemModel reference changes, so field-level validation state
        /// survives re-renders that keep the same model object.
        /// </summary>
        private EditContext _editContext;
        /// <summary>
        /// Created against the current _editContext and replaced together with it.
        /// </summary>
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// The last ItemModel instance an edit context was built for. It is compared by reference,
        /// not by value.
        /// </summary>
        private glitem _lastModel;
        private int _dropdownRenderKey = 0;
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Used for one GetAsync call per dropdown property, awaited one after another by
        /// LoadDropdownsAsync.
        /// </summary>
        [Inject] private FormDropdownService2 DropdownService { get; set; }
        /// <summary>
        /// Element id to focus after the next render. OnAfterRenderAsync consumes it, because the
        /// target input only loses its disabled attribute once the render that follows the checkbox
        /// change has reached the DOM.
        /// </summary>
        private string _pendingFocusId;
        private glitem _cpResult;
        /// <summary>
        /// Holds the glitem returned by the latest GetItemSP run, including tax and discount
        /// amounts that are not copied onto ItemModel.
        /// </summary>
        private glitem _spResult;


        /// <summary>
        /// Builds the form as an EditForm bound to _editContext. Sequence numbers are fixed per
        /// source position, so every option emitted by one loop shares one number, and the differ
        /// matches those options by their order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditForm>(0);
            // Passing EditContext rather than Model makes the form validate the context built in
            // OnParametersSetAsync. That method runs before the first render, so this value is
            // already set.
            __builder.AddComponentParameter(1, "EditContext", _editContext);
            // The submit button reaches Submit only after DataAnnotationsValidator finds no errors
            // in the context.
            __builder.AddComponentParameter(2, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<EditContext>(this, Submit));
            __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) => {
                // Checks the data annotation attributes on glitem against the edit context when
                // the form is submitted.
                __builder2.OpenComponent<DataAnnotationsValidator>(4);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n    ");
                // Hidden inputs write these model values into the page. Their binders update the
                // model only if a change event reaches the element.
                __builder2.OpenElement(6, "input");
                __builder2.AddAttribute(7, "type", "hidden");
                __builder2.AddAttribute(8, "id", "ItemIdTab3");
                __builder2.AddAttribute(9, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.Id));
                __builder2.AddAttribute(10, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.Id = __value, ItemModel.Id));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(11, "\r\n    ");
                __builder2.OpenElement(12, "input");
                __builder2.AddAttribute(13, "type", "hidden");
                __builder2.AddAttribute(14, "id", "ItemIdTab3");
                __builder2.AddAttribute(15, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.ItemLabel));
                __builder2.AddAttribute(16, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.ItemLabel = __value, ItemModel.ItemLabel));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(17, "\r\n    ");
                __builder2.OpenElement(18, "input");
                __builder2.AddAttribute(19, "type", "hidden");
                __builder2.AddAttribute(20, "id", "ItemSellingPriceI2");
                __builder2.AddAttribute(21, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SellingPriceI));
                __builder2.AddAttribute(22, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SellingPriceI = __value, ItemModel.SellingPriceI));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(23, "\r\n    ");
                __builder2.OpenElement(24, "input");
                __builder2.AddAttribute(25, "type", "hidden");
                __builder2.AddAttribute(26, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.CompId));
                __builder2.AddAttribute(27, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.CompId = __value, ItemModel.CompId));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(28, "\r\n    ");
                __builder2.OpenElement(29, "input");
                __builder2.AddAttribute(30, "type", "hidden");
                __builder2.AddAttribute(31, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.CompGroupId));
                __builder2.AddAttribute(32, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.CompGroupId = __value, ItemModel.CompGroupId));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(33, "\r\n    ");
                // Hidden copies of the four sale tax rates. After UpdateTaxRate sets a rate, the
                // next render writes the new value here.
                __builder2.OpenElement(34, "input");
                __builder2.AddAttribute(35, "type", "hidden");
                __builder2.AddAttribute(36, "id", "TaxRate21");
                __builder2.AddAttribute(37, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxRate21));
                __builder2.AddAttribute(38, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxRate21 = __value, ItemModel.TaxRate21));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(39, "\r\n    ");
                __builder2.OpenElement(40, "input");
                __builder2.AddAttribute(41, "type", "hidden");
                __builder2.AddAttribute(42, "id", "TaxRate22");
                __builder2.AddAttribute(43, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxRate22));
                __builder2.AddAttribute(44, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxRate22 = __value, ItemModel.TaxRate22));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(45, "\r\n    ");
                __builder2.OpenElement(46, "input");
                __builder2.AddAttribute(47, "type", "hidden");
                __builder2.AddAttribute(48, "id", "TaxRate23");
                __builder2.AddAttribute(49, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxRate23));
                __builder2.AddAttribute(50, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxRate23 = __value, ItemModel.TaxRate23));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(51, "\r\n    ");
                __builder2.OpenElement(52, "input");
                __builder2.AddAttribute(53, "type", "hidden");
                __builder2.AddAttribute(54, "id", "TaxRate24");
                __builder2.AddAttribute(55, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxRate24));
                __builder2.AddAttribute(56, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxRate24 = __value, ItemModel.TaxRate24));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n\r\n    ");
                // This hidden select holds the "TaxRate" list, whose option values are tax ids and
                // whose texts are rates. UpdateTaxRate searches this same list in memory, not the
                // element.
                __builder2.OpenElement(58, "select");
                __builder2.AddAttribute(59, "id", "TaxRate");
                __builder2.AddAttribute(60, "class", "TtBxTt15");
                __builder2.AddAttribute(61, "style", "display:none");
                __builder2.AddAttribute(62, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxRate));
                __builder2.AddAttribute(63, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxRate = __value, ItemModel.TaxRate));
                __builder2.SetUpdatesAttributeName("value");
                // When the list has not loaded yet, the select renders with no options at all.
                if (_dropdowns.TryGetValue("TaxRate", out var taxRateOptions))
                {
                    foreach (var opt in taxRateOptions)
                    {
                        __builder2.OpenElement(64, "option");
                        __builder2.AddAttribute(65, "value", opt.Value);
                        __builder2.AddContent(66, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(67, "\r\n\r\n    ");
                __builder2.OpenElement(68, "div");
                __builder2.AddAttribute(69, "class", "DyFx FxWp");
                __builder2.AddMarkupContent(70, "<div class=\"FxWhFl100 Pg5\"><h3 class=\"MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr CrBdTe70Lt\">\r\n                Selling Price Info\r\n            </h3></div>\r\n\r\n        ");
                __builder2.OpenElement(71, "div");
                __builder2.AddAttribute(72, "class", "FxWhHf50 Pg5 MnBm7");
                __builder2.AddAttribute(73, "id", "ShowCPDiv");
                // Hidden by default because ShowCPDivVisible starts false. RemoveCostDiv(true)
                // shows it and ShowCostDiv(true) hides it again.
                __builder2.AddAttribute(74, "style", "display:" + (ShowCPDivVisible?"":"none"));
                __builder2.OpenElement(75, "div");
                __builder2.AddAttribute(76, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
                __builder2.OpenElement(77, "input");
                __builder2.AddAttribute(78, "type", "checkbox");
                __builder2.AddAttribute(79, "value", "true");
                __builder2.AddAttribute(80, "id", "ShowCostPrice");
                __builder2.AddAttribute(81, "style", "transform:scale(1.3)");
                __builder2.AddAttribute(82, "checked", (object)Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.ShowCostPrice));
                // The binder stores the new checkbox value, then calls ShowCostDiv with it.
                // Checking the box runs ShowCostDiv(true), which sets ShowCostPrice back to false
                // and hides this block, so the box acts as a one-shot button. Unchecking it only
                // triggers a re-render.
                __builder2.AddAttribute(83, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredBindSetter(__value => { ItemModel.ShowCostPrice = __value; return Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.InvokeAsynchronousDelegate(() => ShowCostDiv(ItemModel.ShowCostPrice.GetValueOrDefault())); }, ItemModel.ShowCostPrice), ItemModel.ShowCostPrice));
                __builder2.SetUpdatesAttributeName("checked");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(84, "\r\n                    ");
                __builder2.AddMarkupContent(85, "<label class=\"FxGw1 FtWt400\"><span class=\"VwOyDp \">Show Cost Price</span>\r\n                        <span class=\"VwOyMeTb\">Show CP</span></label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(86, "\r\n\r\n            ");
                __builder2.OpenElement(87, "div");
                __builder2.AddAttribute(88, "class", "FxWhHf50 Pg5 MnBm7");
                __builder2.OpenElement(89, "div");
                __builder2.AddAttribute(90, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
                __builder2.OpenElement(91, "input");
                __builder2.AddAttribute(92, "type", "checkbox");
                __builder2.AddAttribute(93, "id", "CalSPBeforeTax");
                __builder2.AddAttribute(94, "checked", (object)Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.CalSPBeforeTax));
                // The value is stored first, so OnSPCheckboxChanged sees the new setting when it
                // picks which price field to focus.
                __builder2.AddAttribute(95, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredBindSetter(__value => { ItemModel.CalSPBeforeTax = __value; return Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.InvokeAsynchronousDelegate(OnSPCheckboxChanged); }, ItemModel.CalSPBeforeTax), ItemModel.CalSPBeforeTax));
                __builder2.SetUpdatesAttributeName("checked");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(96, "\r\n                    ");
                __builder2.AddMarkupContent(97, "<label class=\"FxGw1 FtWt400\">SP Before Tax</label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(98, "\r\n\r\n\r\n        ");
                __builder2.OpenElement(99, "div");
                __builder2.AddAttribute(100, "class", "DyFx FxWp");
                __builder2.OpenElement(101, "div");
                __builder2.AddAttribute(102, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(103, "div");
                __builder2.AddAttribute(104, "class", "PnRe Wh100p");
                __builder2.OpenElement(105, "input");
                __builder2.AddAttribute(106, "type", "text");
                __builder2.AddAttribute(107, "id", "SRPBeforeTax");
                // Only one price is typed at a time. With CalSPBeforeTax true this field is
                // editable and SRPAfterTax is disabled, otherwise the reverse, and SPCal derives
                // the other price.
                __builder2.AddAttribute(108, "class", ItemModel.CalSPBeforeTax.GetValueOrDefault() ? "TxBxCnAe FtSe14 CrBrTe" : "TxBxCnAe FtSe14 CrBrTe RdOyTtBx");
                // A false value makes Blazor leave the disabled attribute out, so the field
                // renders enabled.
                __builder2.AddAttribute(109, "disabled", !ItemModel.CalSPBeforeTax.GetValueOrDefault());
                __builder2.AddAttribute(110, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.SRPBeforeTax)));
                __builder2.AddAttribute(111, "autocomplete", "off");
                // For a text input the browser fires change before blur, so the binder has stored
                // the typed value before SPCal reads it.
                __builder2.AddAttribute(112, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                // An attribute added without a value renders as a bare boolean attribute, which
                // marks the field as required in the browser.
                __builder2.AddAttribute(113, "required");
                __builder2.AddAttribute(114, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SRPBeforeTax));
                __builder2.AddAttribute(115, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SRPBeforeTax = __value, ItemModel.SRPBeforeTax));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(116, "\r\n\r\n                    ");
                __builder2.OpenElement(117, "label");
                __builder2.AddAttribute(118, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(119, GetDisplayName(typeof(glitem), "SRPBeforeTax"));
                __builder2.AddMarkupContent(120, "\r\n                        ");
                __builder2.AddMarkupContent(121, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(122, "\r\n                ");
                __builder2.AddMarkupContent(123, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"SRPBeforeTax\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(124, "\r\n\r\n            ");
                __builder2.OpenElement(125, "div");
                __builder2.AddAttribute(126, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(127, "div");
                __builder2.AddAttribute(128, "class", "PnRe Wh100p");
                __builder2.OpenElement(129, "input");
                __builder2.AddAttribute(130, "type", "text");
                __builder2.AddAttribute(131, "id", "SRPAfterTax");
                // Mirror of the before-tax field: this one is editable only while CalSPBeforeTax
                // is false.
                __builder2.AddAttribute(132, "class", ItemModel.CalSPBeforeTax.GetValueOrDefault() ? "TxBxCnAe FtSe14 CrBrTe RdOyTtBx" : "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(133, "disabled", ItemModel.CalSPBeforeTax.GetValueOrDefault());
                __builder2.AddAttribute(134, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.SRPAfterTax)));
                __builder2.AddAttribute(135, "autocomplete", "off");
                __builder2.AddAttribute(136, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(137, "required");
                __builder2.AddAttribute(138, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SRPAfterTax));
                __builder2.AddAttribute(139, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SRPAfterTax = __value, ItemModel.SRPAfterTax));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(140, "\r\n\r\n                    ");
                __builder2.OpenElement(141, "label");
                __builder2.AddAttribute(142, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(143, GetDisplayName(typeof(glitem), "SRPAfterTax"));
                __builder2.AddMarkupContent(144, "\r\n                        ");
                __builder2.AddMarkupContent(145, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(146, "\r\n                ");
                __builder2.AddMarkupContent(147, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"SRPAfterTax\"></span></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(148, "\r\n\r\n\r\n        ");
                __builder2.OpenElement(149, "div");
                __builder2.AddAttribute(150, "class", "DyFx FxWp");
                __builder2.AddAttribute(151, "id", "SalesTax");
                __builder2.OpenElement(152, "div");
                __builder2.AddAttribute(153, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(154, "div");
                __builder2.AddAttribute(155, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenElement(156, "select");
                // The value is set directly and the change goes to STaxChange instead of a binder,
                // because that handler writes the name itself and also fills the rate and apply
                // order for slot 1.
                __builder2.AddAttribute(157, "value", ItemModel.Fk_ItemTax_Name21);
                __builder2.AddAttribute(158, "id", "STax1In");
                __builder2.AddAttribute(159, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddAttribute(160, "style", "height: 35px;");
                // The handler receives the slot number and the element id separately. STaxChange
                // uses the number for the rate and order and the id for the name.
                __builder2.AddAttribute(161, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs e) => STaxChange(e, 1, "STax1In")));
                __builder2.OpenElement(162, "option");
                // A bare value attribute gives the placeholder an empty value. Picking it sends an
                // empty string: STaxChange stores it as the name, UpdateTaxRate finds no matching
                // option so TaxRate21 becomes 0, and the order is still set to 1.
                __builder2.AddAttribute(163, "value");
                __builder2.AddContent(164, "Select Tax");
                __builder2.CloseElement();
                if (_dropdowns.TryGetValue("Fk_ItemTax_Name21", out var tax21Options))
                {
                    foreach (var opt in tax21Options)
                    {
                        __builder2.OpenElement(165, "option");
                        __builder2.AddAttribute(166, "value", opt.Value);
                        __builder2.AddContent(167, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(168, "\r\n\r\n                    ");
                // The add icon calls the page script OtherFieldsData straight from markup, so no
                // C# handler runs on this click.
                __builder2.AddMarkupContent(169, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'ItemTaxName\',\'SRefreshTax21\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewTax6Btn\" ot=\'{&quot;Tt&quot;:&quot;Add New Tax&quot;, &quot;Pn&quot;:&quot;Auto&quot;, &quot;Cr&quot;:&quot;White&quot;, &quot;CrBd&quot;:&quot;Black&quot;, &quot;An&quot;:&quot;AnSeLt&quot;,&quot;Fixed&quot;:{}}\'></i></div>\r\n\r\n                    ");
                __builder2.OpenElement(170, "label");
                __builder2.AddAttribute(171, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(172, GetDisplayName(typeof(glitem), "Fk_ItemTax_Name21"));
                __builder2.AddMarkupContent(173, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(174, "\r\n                ");
                __builder2.AddMarkupContent(175, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_ItemTax_Name21\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(176, "\r\n\r\n            ");
                __builder2.OpenElement(177, "div");
                __builder2.AddAttribute(178, "class", "FxWhHf50 Pg5 DyNe");
                __builder2.OpenElement(179, "div");
                __builder2.AddAttribute(180, "class", "PnRe Wh100p");
                __builder2.OpenElement(181, "select");
                __builder2.AddAttribute(182, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(183, "id", "STax1Or");
                // Nullable binding turns the empty "Apply Order" choice into null. GetItemSP later
                // reads null as order 0 and leaves that slot's rate out of every bucket.
                __builder2.AddAttribute(184, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxOrder21));
                __builder2.AddAttribute(185, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxOrder21 = __value, ItemModel.TaxOrder21));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(186, "option");
                __builder2.AddAttribute(187, "value");
                __builder2.AddContent(188, "Apply Order");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(189, "\r\n                        ");
                __builder2.OpenElement(190, "option");
                __builder2.AddAttribute(191, "value", "1");
                __builder2.AddContent(192, "1");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(193, "\r\n                        ");
                __builder2.OpenElement(194, "option");
                __builder2.AddAttribute(195, "value", "2");
                __builder2.AddContent(196, "2");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(197, "\r\n                        ");
                __builder2.OpenElement(198, "option");
                __builder2.AddAttribute(199, "value", "3");
                __builder2.AddContent(200, "3");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(201, "\r\n                        ");
                __builder2.OpenElement(202, "option");
                __builder2.AddAttribute(203, "value", "4");
                __builder2.AddContent(204, "4");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(205, "\r\n                    ");
                __builder2.OpenElement(206, "label");
                __builder2.AddAttribute(207, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(208, GetDisplayName(typeof(glitem), "TaxOrder21"));
                __builder2.AddMarkupContent(209, "\r\n                        ");
                __builder2.AddMarkupContent(210, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(211, "\r\n                ");
                __builder2.AddMarkupContent(212, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"TaxOrder21\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(213, "\r\n\r\n            ");
                __builder2.OpenElement(214, "div");
                __builder2.AddAttribute(215, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(216, "div");
                __builder2.AddAttribute(217, "class", "PnRe Wh100p");
                __builder2.OpenElement(218, "button");
                __builder2.AddAttribute(219, "type", "button");
                __builder2.AddAttribute(220, "class", "Bn Br2 CrBrGy CrBdGy80Lt CrGy30Lt HrTmSeo94 Wh100p");
                // Reveals the first hidden sale row. Row 1 is shown from OnInitialized, so
                // successive clicks open rows 2, 3 and 4; once all four are visible, a click
                // changes nothing. A revealed slot keeps whatever values it held.
                __builder2.AddAttribute(221, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AddTax("STax")));
                __builder2.AddMarkupContent(222, "<i class=\"CT-PlusLine\"></i>&nbsp;Add Another Tax");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(223, "\r\n\r\n            ");
                __builder2.OpenElement(224, "div");
                __builder2.AddAttribute(225, "class", "FxWhFl100 STax");
                __builder2.AddAttribute(226, "id", "STax2");
                // The visibility index is the slot number minus one, so row 2 reads index 1.
                __builder2.AddAttribute(227, "style", "display:" + (SaleTaxVisibility[1]?"":"none"));
                __builder2.OpenElement(228, "div");
                __builder2.AddAttribute(229, "class", "DyFx FxWp");
                __builder2.OpenElement(230, "div");
                __builder2.AddAttribute(231, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(232, "div");
                __builder2.AddAttribute(233, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenElement(234, "select");
                __builder2.AddAttribute(235, "value", ItemModel.Fk_ItemTax_Name22);
                __builder2.AddAttribute(236, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddAttribute(237, "style", "height: 35px;");
                __builder2.AddAttribute(238, "id", "STax2In");
                __builder2.AddAttribute(239, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs e) => STaxChange(e, 2, "STax2In")));
                __builder2.OpenElement(240, "option");
                __builder2.AddAttribute(241, "value");
                __builder2.AddContent(242, "Select Tax");
                __builder2.CloseElement();
                if (_dropdowns.TryGetValue("Fk_ItemTax_Name22", out var tax22Options))
                {
                    foreach (var opt in tax22Options)
                    {
                        __builder2.OpenElement(243, "option");
                        __builder2.AddAttribute(244, "value", opt.Value);
                        __builder2.AddContent(245, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(246, "\r\n\r\n                            ");
                __builder2.AddMarkupContent(247, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'ItemTaxName\',\'SRefreshTax22\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewTax7Btn\" ot=\'{&quot;Tt&quot;:&quot;Add New Tax&quot;, &quot;Pn&quot;:&quot;Auto&quot;, &quot;Cr&quot;:&quot;White&quot;, &quot;CrBd&quot;:&quot;Black&quot;, &quot;An&quot;:&quot;AnSeLt&quot;,&quot;Fixed&quot;:{}}\'></i></div>\r\n\r\n                            ");
                __builder2.OpenElement(248, "div");
                __builder2.AddAttribute(249, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                // Removing a row hides it and resets sale slot 2. The row id supplies the slot
                // number.
                __builder2.AddAttribute(250, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemoveTax("STax2", "STax2")));
                __builder2.AddMarkupContent(251, "<i class=\"CT-DeletePageSolid\"></i>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(252, "\r\n\r\n                            ");
                __builder2.OpenElement(253, "label");
                __builder2.AddAttribute(254, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(255, GetDisplayName(typeof(glitem), "Fk_ItemTax_Name22"));
                __builder2.AddMarkupContent(256, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(257, "\r\n                        ");
                __builder2.AddMarkupContent(258, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_ItemTax_Name22\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(259, "\r\n\r\n                    ");
                __builder2.OpenElement(260, "div");
                __builder2.AddAttribute(261, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(262, "div");
                __builder2.AddAttribute(263, "class", "PnRe Wh100p");
                __builder2.OpenElement(264, "select");
                __builder2.AddAttribute(265, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(266, "id", "STax2Or");
                __builder2.AddAttribute(267, "style", "height: 36px;");
                // Order changes on rows 2 to 4 recalculate only when focus leaves the select. The
                // binder alone does not call SPCal.
                __builder2.AddAttribute(268, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(269, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxOrder22));
                __builder2.AddAttribute(270, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxOrder22 = __value, ItemModel.TaxOrder22));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(271, "option");
                __builder2.AddAttribute(272, "value");
                __builder2.AddContent(273, "Apply Order");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(274, "\r\n                                ");
                __builder2.OpenElement(275, "option");
                __builder2.AddAttribute(276, "value", "1");
                __builder2.AddContent(277, "1");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(278, "\r\n                                ");
                __builder2.OpenElement(279, "option");
                __builder2.AddAttribute(280, "value", "2");
                __builder2.AddContent(281, "2");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(282, "\r\n                                ");
                __builder2.OpenElement(283, "option");
                __builder2.AddAttribute(284, "value", "3");
                __builder2.AddContent(285, "3");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(286, "\r\n                                ");
                __builder2.OpenElement(287, "option");
                __builder2.AddAttribute(288, "value", "4");
                __builder2.AddContent(289, "4");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(290, "\r\n                            ");
                __builder2.OpenElement(291, "label");
                __builder2.AddAttribute(292, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(293, GetDisplayName(typeof(glitem), "TaxOrder22"));
                __builder2.AddMarkupContent(294, "\r\n                                ");
                __builder2.AddMarkupContent(295, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(296, "\r\n                        ");
                __builder2.AddMarkupContent(297, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"TaxOrder22\"></span></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(298, "\r\n\r\n\r\n            ");
                __builder2.OpenElement(299, "div");
                __builder2.AddAttribute(300, "class", "FxWhFl100 STax");
                __builder2.AddAttribute(301, "id", "STax3");
                __builder2.AddAttribute(302, "style", "display:" + (SaleTaxVisibility[2]?"":"none"));
                __builder2.OpenElement(303, "div");
                __builder2.AddAttribute(304, "class", "DyFx FxWp");
                __builder2.OpenElement(305, "div");
                __builder2.AddAttribute(306, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(307, "div");
                __builder2.AddAttribute(308, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenElement(309, "select");
                __builder2.AddAttribute(310, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddAttribute(311, "style", "height: 35px;");
                __builder2.AddAttribute(312, "id", "STax3In");
                __builder2.AddAttribute(313, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.Fk_ItemTax_Name23));
                // Like rows 1 and 2, the pick goes through STaxChange, which also sets the rate.
                __builder2.AddAttribute(314, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs e) => STaxChange(e, 3, "STax3In")));
                __builder2.OpenElement(315, "option");
                __builder2.AddAttribute(316, "value");
                __builder2.AddContent(317, "Select Tax");
                __builder2.CloseElement();
                if (_dropdowns.TryGetValue("Fk_ItemTax_Name23", out var tax23Options))
                {
                    foreach (var opt in tax23Options)
                    {
                        __builder2.OpenElement(318, "option");
                        __builder2.AddAttribute(319, "value", opt.Value);
                        __builder2.AddContent(320, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(321, "\r\n\r\n                            ");
                __builder2.AddMarkupContent(322, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'ItemTaxName\',\'SRefreshTax23\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewTax8Btn\" ot=\'{&quot;Tt&quot;:&quot;Add New Tax&quot;, &quot;Pn&quot;:&quot;Auto&quot;, &quot;Cr&quot;:&quot;White&quot;, &quot;CrBd&quot;:&quot;Black&quot;, &quot;An&quot;:&quot;AnSeLt&quot;,&quot;Fixed&quot;:{}}\'></i></div>\r\n\r\n                            ");
                __builder2.OpenElement(323, "div");
                __builder2.AddAttribute(324, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                // Same removal path as row 2, clearing sale slot 3 instead.
                __builder2.AddAttribute(325, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemoveTax("STax3", "STax3")));
                __builder2.AddMarkupContent(326, "<i class=\"CT-DeletePageSolid\"></i>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(327, "\r\n\r\n                            ");
                __builder2.OpenElement(328, "label");
                __builder2.AddAttribute(329, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(330, GetDisplayName(typeof(glitem), "Fk_ItemTax_Name23"));
                __builder2.AddMarkupContent(331, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(332, "\r\n                        ");
                __builder2.AddMarkupContent(333, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_ItemTax_Name23\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(334, "\r\n\r\n                    ");
                __builder2.OpenElement(335, "div");
                __builder2.AddAttribute(336, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(337, "div");
                __builder2.AddAttribute(338, "class", "PnRe Wh100p");
                __builder2.OpenElement(339, "select");
                __builder2.AddAttribute(340, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(341, "id", "STax3Or");
                __builder2.AddAttribute(342, "style", "height: 36px;");
                __builder2.AddAttribute(343, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(344, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxOrder23));
                __builder2.AddAttribute(345, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxOrder23 = __value, ItemModel.TaxOrder23));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(346, "option");
                __builder2.AddAttribute(347, "value");
                __builder2.AddContent(348, "Apply Order");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(349, "\r\n                                ");
                __builder2.OpenElement(350, "option");
                __builder2.AddAttribute(351, "value", "1");
                __builder2.AddContent(352, "1");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(353, "\r\n                                ");
                __builder2.OpenElement(354, "option");
                __builder2.AddAttribute(355, "value", "2");
                __builder2.AddContent(356, "2");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(357, "\r\n                                ");
                __builder2.OpenElement(358, "option");
                __builder2.AddAttribute(359, "value", "3");
                __builder2.AddContent(360, "3");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(361, "\r\n                                ");
                __builder2.OpenElement(362, "option");
                __builder2.AddAttribute(363, "value", "4");
                __builder2.AddContent(364, "4");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(365, "\r\n                            ");
                __builder2.OpenElement(366, "label");
                __builder2.AddAttribute(367, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(368, GetDisplayName(typeof(glitem), "TaxOrder23"));
                __builder2.AddMarkupContent(369, "\r\n                                ");
                __builder2.AddMarkupContent(370, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(371, "\r\n                        ");
                __builder2.AddMarkupContent(372, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"TaxOrder23\"></span></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(373, "\r\n\r\n\r\n            ");
                __builder2.OpenElement(374, "div");
                __builder2.AddAttribute(375, "class", "FxWhFl100 STax");
                __builder2.AddAttribute(376, "id", "STax4");
                __builder2.AddAttribute(377, "style", "display:" + (SaleTaxVisibility[3]?"":"none"));
                __builder2.OpenElement(378, "div");
                __builder2.AddAttribute(379, "class", "DyFx FxWp");
                __builder2.OpenElement(380, "div");
                __builder2.AddAttribute(381, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(382, "div");
                __builder2.AddAttribute(383, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenElement(384, "select");
                __builder2.AddAttribute(385, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddAttribute(386, "style", "height: 35px;");
                __builder2.AddAttribute(387, "id", "STax4In");
                __builder2.AddAttribute(388, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.Fk_ItemTax_Name24));
                __builder2.AddAttribute(389, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs e) => STaxChange(e, 4, "STax4In")));
                __builder2.OpenElement(390, "option");
                __builder2.AddAttribute(391, "value");
                __builder2.AddContent(392, "Select Tax");
                __builder2.CloseElement();
                if (_dropdowns.TryGetValue("Fk_ItemTax_Name24", out var tax24Options))
                {
                    foreach (var opt in tax24Options)
                    {
                        __builder2.OpenElement(393, "option");
                        __builder2.AddAttribute(394, "value", opt.Value);
                        __builder2.AddContent(395, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(396, "\r\n\r\n                            ");
                __builder2.AddMarkupContent(397, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'ItemTaxName\',\'SRefreshTax24\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewTax9Btn\" ot=\'{&quot;Tt&quot;:&quot;Add New Tax&quot;, &quot;Pn&quot;:&quot;Auto&quot;, &quot;Cr&quot;:&quot;White&quot;, &quot;CrBd&quot;:&quot;Black&quot;, &quot;An&quot;:&quot;AnSeLt&quot;,&quot;Fixed&quot;:{}}\'></i></div>\r\n\r\n                            ");
                __builder2.OpenElement(398, "div");
                __builder2.AddAttribute(399, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                __builder2.AddAttribute(400, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemoveTax("STax4", "STax4")));
                __builder2.AddMarkupContent(401, "<i class=\"CT-DeletePageSolid\"></i>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(402, "\r\n\r\n                            ");
                __builder2.OpenElement(403, "label");
                __builder2.AddAttribute(404, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(405, GetDisplayName(typeof(glitem), "Fk_ItemTax_Name24"));
                __builder2.AddMarkupContent(406, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(407, "\r\n                        ");
                __builder2.AddMarkupContent(408, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_ItemTax_Name24\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(409, "\r\n\r\n                    ");
                __builder2.OpenElement(410, "div");
                __builder2.AddAttribute(411, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(412, "div");
                __builder2.AddAttribute(413, "class", "PnRe Wh100p");
                __builder2.OpenElement(414, "select");
                __builder2.AddAttribute(415, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(416, "id", "STax4Or");
                __builder2.AddAttribute(417, "style", "height: 36px;");
                __builder2.AddAttribute(418, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(419, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.TaxOrder24));
                __builder2.AddAttribute(420, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.TaxOrder24 = __value, ItemModel.TaxOrder24));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(421, "option");
                __builder2.AddAttribute(422, "value");
                __builder2.AddContent(423, "Apply Order");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(424, "\r\n                                ");
                __builder2.OpenElement(425, "option");
                __builder2.AddAttribute(426, "value", "1");
                __builder2.AddContent(427, "1");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(428, "\r\n                                ");
                __builder2.OpenElement(429, "option");
                __builder2.AddAttribute(430, "value", "2");
                __builder2.AddContent(431, "2");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(432, "\r\n                                ");
                __builder2.OpenElement(433, "option");
                __builder2.AddAttribute(434, "value", "3");
                __builder2.AddContent(435, "3");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(436, "\r\n                                ");
                __builder2.OpenElement(437, "option");
                __builder2.AddAttribute(438, "value", "4");
                __builder2.AddContent(439, "4");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(440, "\r\n                            ");
                __builder2.OpenElement(441, "label");
                __builder2.AddAttribute(442, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(443, GetDisplayName(typeof(glitem), "TaxOrder24"));
                __builder2.AddMarkupContent(444, "\r\n                                ");
                __builder2.AddMarkupContent(445, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(446, "\r\n                        ");
                __builder2.AddMarkupContent(447, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"TaxOrder24\"></span></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(448, "\r\n\r\n\r\n        ");
                __builder2.OpenElement(449, "div");
                __builder2.AddAttribute(450, "class", "DyFx FxWp");
                __builder2.OpenElement(451, "div");
                __builder2.AddAttribute(452, "class", "FxWhOeTd33 Pg5");
                __builder2.OpenElement(453, "div");
                __builder2.AddAttribute(454, "class", "PnRe Wh100p");
                __builder2.OpenElement(455, "input");
                __builder2.AddAttribute(456, "type", "text");
                __builder2.AddAttribute(457, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(458, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.SellingTradeDiscount)));
                __builder2.AddAttribute(459, "autocomplete", "off");
                // A string value here renders as an inline script attribute, not a Blazor handler,
                // so it runs in the browser without reaching C#.
                __builder2.AddAttribute(460, "oninput", "ShowInputCharCount(this)");
                // Each discount field recalculates on blur, after its binder has stored the new
                // text.
                __builder2.AddAttribute(461, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(462, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SellingTradeDiscount));
                __builder2.AddAttribute(463, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SellingTradeDiscount = __value, ItemModel.SellingTradeDiscount));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(464, "\r\n                    ");
                __builder2.OpenElement(465, "label");
                __builder2.AddAttribute(466, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.OpenElement(467, "span");
                __builder2.AddAttribute(468, "class", "VwOyDp ");
                __builder2.AddContent(469, GetDisplayName(typeof(glitem), nameof(ItemModel.SellingTradeDiscount)));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(470, "\r\n                        ");
                __builder2.AddMarkupContent(471, "<span class=\"VwOyMeTb\">Trade_Dis%</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(472, "\r\n                ");
                __builder2.AddMarkupContent(473, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"SellingTradeDiscount\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(474, "\r\n\r\n            ");
                __builder2.OpenElement(475, "div");
                __builder2.AddAttribute(476, "class", "FxWhOeTd33 Pg5");
                __builder2.OpenElement(477, "div");
                __builder2.AddAttribute(478, "class", "PnRe Wh100p");
                __builder2.OpenElement(479, "input");
                __builder2.AddAttribute(480, "type", "text");
                __builder2.AddAttribute(481, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(482, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.SPCashDisc)));
                __builder2.AddAttribute(483, "autocomplete", "off");
                __builder2.AddAttribute(484, "oninput", "ShowInputCharCount(this)");
                __builder2.AddAttribute(485, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(486, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SPCashDisc));
                __builder2.AddAttribute(487, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SPCashDisc = __value, ItemModel.SPCashDisc));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(488, "\r\n                    ");
                __builder2.OpenElement(489, "label");
                __builder2.AddAttribute(490, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.OpenElement(491, "span");
                __builder2.AddAttribute(492, "class", "VwOyDp ");
                __builder2.AddContent(493, GetDisplayName(typeof(glitem), nameof(ItemModel.SPCashDisc)));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(494, "\r\n                        ");
                __builder2.AddMarkupContent(495, "<span class=\"VwOyMeTb\">Cash_Dis%</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(496, "\r\n                ");
                __builder2.AddMarkupContent(497, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"SPCashDisc\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(498, "\r\n\r\n            ");
                __builder2.OpenElement(499, "div");
                __builder2.AddAttribute(500, "class", "FxWhOeTd33 Pg5");
                __builder2.OpenElement(501, "div");
                __builder2.AddAttribute(502, "class", "PnRe Wh100p");
                __builder2.OpenElement(503, "input");
                __builder2.AddAttribute(504, "type", "text");
                __builder2.AddAttribute(505, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(506, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.SellingAmountDiscount)));
                __builder2.AddAttribute(507, "autocomplete", "off");
                __builder2.AddAttribute(508, "oninput", "ShowInputCharCount(this)");
                __builder2.AddAttribute(509, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, SPCal));
                __builder2.AddAttribute(510, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.SellingAmountDiscount));
                __builder2.AddAttribute(511, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.SellingAmountDiscount = __value, ItemModel.SellingAmountDiscount));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(512, "\r\n                    ");
                __builder2.OpenElement(513, "label");
                __builder2.AddAttribute(514, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.OpenElement(515, "span");
                __builder2.AddAttribute(516, "class", "VwOyDp ");
                __builder2.AddContent(517, GetDisplayName(typeof(glitem), nameof(ItemModel.SellingAmountDiscount)));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(518, "\r\n                        ");
                __builder2.AddMarkupContent(519, "<span class=\"VwOyMeTb\">Amt_Dis</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(520, "\r\n                ");
                __builder2.AddMarkupContent(521, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"SellingAmountDiscount\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(522, "\r\n\r\n            ");
                __builder2.OpenElement(523, "div");
                __builder2.AddAttribute(524, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(525, "div");
                __builder2.AddAttribute(526, "class", "PnRe Wh100p");
                __builder2.OpenElement(527, "input");
                __builder2.AddAttribute(528, "type", "text");
                __builder2.AddAttribute(529, "class", "TxBxCnAe FtSe14 CrBrTe RdOyTtBx");
                __builder2.AddAttribute(530, "placeholder", GetDisplayName(typeof(glitem), nameof(ItemModel.MRP)));
                __builder2.AddAttribute(531, "autocomplete", "off");
                __builder2.AddAttribute(532, "oninput", "ShowInputCharCount(this)");
                // Disabled, so MRP shows the model's value and cannot be edited in this form.
                __builder2.AddAttribute(533, "disabled");
                __builder2.AddAttribute(534, "required");
                __builder2.AddAttribute(535, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.MRP));
                __builder2.AddAttribute(536, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.MRP = __value, ItemModel.MRP));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(537, "\r\n                    ");
                __builder2.OpenElement(538, "label");
                __builder2.AddAttribute(539, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(540, GetDisplayName(typeof(glitem), nameof(ItemModel.MRP)));
                __builder2.AddMarkupContent(541, "\r\n                        ");
                __builder2.AddMarkupContent(542, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(543, "\r\n                ");
                __builder2.AddMarkupContent(544, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"MRP\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(545, "\r\n\r\n            ");
                __builder2.OpenElement(546, "div");
                __builder2.AddAttribute(547, "class", "FxWhHf50 Pg5");
                __builder2.OpenElement(548, "div");
                __builder2.AddAttribute(549, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenElement(550, "select");
                __builder2.AddAttribute(551, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddAttribute(552, "required");
                __builder2.AddAttribute(553, "style", "height: 34px;");
                // Plain binding with no recalculation. The price list does not enter GetItemSP.
                __builder2.AddAttribute(554, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(ItemModel.Fk_ItemPriceType_Name));
                __builder2.AddAttribute(555, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => ItemModel.Fk_ItemPriceType_Name = __value, ItemModel.Fk_ItemPriceType_Name));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(556, "option");
                __builder2.AddAttribute(557, "value");
                __builder2.AddContent(558, "Select Price List");
                __builder2.CloseElement();
                if (_dropdowns.TryGetValue("Fk_ItemPriceType_Name", out var priceTypeOptions))
                {
                    foreach (var opt in priceTypeOptions)
                    {
                        __builder2.OpenElement(559, "option");
                        __builder2.AddAttribute(560, "value", opt.Value);
                        __builder2.AddContent(561, opt.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(562, "\r\n\r\n                    ");
                __builder2.AddMarkupContent(563, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'ItemPriceTypeName\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewItemPriceTypeBtn\" ot=\'{&quot;Tt&quot;:&quot;Add New Price List&quot;, &quot;Pn&quot;:&quot;Auto&quot;, &quot;Cr&quot;:&quot;White&quot;, &quot;CrBd&quot;:&quot;Black&quot;, &quot;An&quot;:&quot;AnSeLt&quot;,&quot;Fixed&quot;:{}}\'></i></div>\r\n\r\n                    ");
                __builder2.OpenElement(564, "label");
                __builder2.AddAttribute(565, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(566, GetDisplayName(typeof(glitem), nameof(ItemModel.Fk_ItemPriceType_Name)));
                __builder2.AddMarkupContent(567, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(568, "\r\n\r\n        ");
                __builder2.OpenElement(569, "div");
                __builder2.AddAttribute(570, "class", "DyFx Wh100p Gp5 MnTp20");
                // Static markup button of type submit. It submits the EditForm and so goes through
                // validation to Submit.
                __builder2.AddMarkupContent(571, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>\r\n\r\n            ");
                __builder2.OpenElement(572, "div");
                __builder2.AddAttribute(573, "class", "FxGw1 DyFx FxJyCtFxEd");
                __builder2.OpenElement(574, "button");
                // Type "button" keeps this click from submitting the form. It leaves by navigating
                // to a path built from comp.Id and the active module, and OnSave is not raised.
                __builder2.AddAttribute(575, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Nav.NavigateTo($"/indexglitem/glitem/{comp.Id}?module={this.LayoutState.ActiveModule}", false, false)));
                __builder2.AddAttribute(576, "type", "button");
                __builder2.AddAttribute(577, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
                __builder2.AddMarkupContent(578, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Receives the glitem built inside SPCal, not ItemModel, so the parent gets the tax and
        /// discount amounts that GetItemSP computed but SPCal does not copy back.
        /// </summary>
        [Parameter] public EventCallback<glitem> OnSPCalculated { get; set; }
        /// <summary>
        /// Gates both dropdown loading and Submit. While it is false, no options load and saving is
        /// skipped.
        /// </summary>
        [Parameter] public bool IsJsReady { get; set; }
        /// <summary>
        /// Runs once per component instance. Row 1 of each tax group starts visible, and the
        /// nullable flags are set to false so checkbox bindings and GetValueOrDefault checks see a
        /// definite value. A new ItemModel passed in later does not get these defaults.
        /// </summary>
        protected override void OnInitialized()
        {
            PurchaseTaxVisibility = new bool[] { true, false, false, false };
            SaleTaxVisibility = new bool[] { true, false, false, false };
            if (ItemModel.CalSPBeforeTax == null) ItemModel.CalSPBeforeTax = false;;
            if (ItemModel.SamePurchaseSaleTax == null) ItemModel.SamePurchaseSaleTax = false;
            if (ItemModel.ShowCostPrice == null) ItemModel.ShowCostPrice = false;
            if (ItemModel.HideCostPrice == null) ItemModel.HideCostPrice = false;
        }
        /// <summary>
        /// Runs on every parameter update. Rebuilding only on a new reference means in-place edits
        /// keep their validation messages, while a swapped model gets a fresh context and message
        /// store.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (!ReferenceEquals(_lastModel, ItemModel))
            {
                _lastModel = ItemModel;
                _editContext = new EditContext(ItemModel);
                _messageStore = new ValidationMessageStore(_editContext);
            }
        }
        private string _lastDropdownKey;
        /// <summary>
        /// Combines the two company ids; for example, CompId "A1" and CompGroupId "G2" give
        /// "A1|G2". OnAfterRenderAsync reloads the options whenever this string changes.
        /// </summary>
        private string GetDropdownKey()
        {
            return $"{ItemModel.CompId}|{ItemModel.CompGroupId}";
        }
        /// <summary>
        /// Runs after every render. A pending focus is applied first, then options load at most
        /// once per distinct key.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Focus is handled before the dropdown check, so it still happens while dropdowns
            // cannot load yet.
            if (_pendingFocusId != null)
            {
                await JS.InvokeVoidAsync("focusElement", _pendingFocusId);
                _pendingFocusId = null;
            }
            // Until the parent sets IsJsReady and both ids are present, every render returns here.
            if (!CanLoadDropdowns())
                return;
            var currentKey = GetDropdownKey();
            if (_lastDropdownKey != currentKey)
            {
                // The key is recorded before the awaited load. Renders that happen while the load
                // runs therefore do not start another load for the same key, and a load that
                // throws is not retried until the key changes.
                _lastDropdownKey = currentKey;
                await LoadDropdownsAsync();
                // Re-renders with the new options; LoadDropdownsAsync has already requested one
                // render, so this is a second request. The render it causes comes back here with
                // an unchanged key, so no loop starts.
                StateHasChanged();
            }
        }
        // Only load when JS is ready and the entity has a valid context
        private bool CanLoadDropdowns()
        {
            // Whitespace-only ids count as missing, so a blank company id never triggers a load.
            return IsJsReady && !string.IsNullOrWhiteSpace(ItemModel.CompId) && !string.IsNullOrWhiteSpace(ItemModel.CompGroupId);
        }
        private bool _dropdownsLoaded = false;
        /// <summary>
        /// Loads every glitem property marked with FormDropdownAttribute, one after another. Each
        /// attribute's DependsOn names are read from ItemModel as strings and sent as parameters;
        /// for example, DependsOn ["CompId"] with CompId "C1" sends {"CompId": "C1"}. A dependency
        /// name that glitem lacks, or whose value is null or empty, counts as missing.
        /// </summary>
        private async Task LoadDropdownsAsync()
        {
            // Type.GetProperties with no arguments returns public instance properties only.
            var dropdownProps =
                typeof(glitem)
                .GetProperties()
                .Where(p =>
                    p.GetCustomAttribute<FormDropdownAttribute>() != null);
            foreach (var prop in dropdownProps)
            {
                var attr =
                    prop.GetCustomAttribute<FormDropdownAttribute>();
                var parameters =
                    new Dictionary<string, string>();
                // Set as soon as any dependency is missing; the loop stops at the first one.
                bool hasMissingParams = false;
                foreach (var dep in attr.DependsOn)
                {
                    // The null-conditional chain yields null rather than throwing when glitem has
                    // no such property or the value is null.
                    var depValue =
                        typeof(glitem)
                        .GetProperty(dep)
                        ?.GetValue(ItemModel)
                        ?.ToString();
                    if (string.IsNullOrEmpty(depValue))
                    {
                        // Don't flood with empty calls - just clear and skip
                        hasMissingParams = true;
                        break;
                    }
                    parameters[dep] = depValue;
                }
                if (hasMissingParams)
                {
                    // An empty list replaces any earlier options, so stale entries from a previous
                    // company do not stay on screen.
                    _dropdowns[prop.Name] = new();
                    continue;
                }
                // Each property's list is replaced by the service result under the property name,
                // where the render tree and UpdateTaxRate look it up.
                _dropdowns[prop.Name] = await DropdownService.GetAsync(attr.ApiName, attr.ApiUrl, parameters);
            }
            // Counts completed loads.
            _dropdownRenderKey++;
            // InvokeAsync runs the re-render request on the renderer's dispatcher.
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Calls the same focusElement script at once, without waiting for a render.
        /// </summary>
        private ValueTask FocusAsync(string id)
        {
            return JS.InvokeVoidAsync("focusElement", id);
        }
        /// <summary>
        /// Chooses the price field that the checkbox just made editable: true gives "SRPBeforeTax"
        /// and false gives "SRPAfterTax". Focusing waits for OnAfterRenderAsync because the field
        /// stays disabled until the next render.
        /// </summary>
        private Task OnSPCheckboxChanged()
        {
            _pendingFocusId = ItemModel.CalSPBeforeTax.GetValueOrDefault()
                ? "SRPBeforeTax"
                : "SRPAfterTax";
            return Task.CompletedTask;
        }
        /// <summary>
        /// Replaces null with 0 in every field GetItemSP reads, because decimal? arithmetic with a
        /// null operand yields null and would turn the whole price into null. It changes and
        /// returns the same instance. A null order becomes 0, which matches no bucket.
        /// </summary>
        public glitem ReturnSPValue(glitem csItem)
        {
            if (csItem.SRPBeforeTax == null)
                csItem.SRPBeforeTax = 0;
            if (csItem.SRPAfterTax == null)
                csItem.SRPAfterTax = 0;
            if (csItem.SellingTradeDiscount == null)
                csItem.SellingTradeDiscount = 0;
            if (csItem.SPCashDisc == null)
                csItem.SPCashDisc = 0;
            if (csItem.SellingAmountDiscount == null)
                csItem.SellingAmountDiscount = 0;
            // GetItemSP never checks row visibility, so any values a hidden slot still holds take
            // part in the calculation.
            if (csItem.TaxRate21 == null)
                csItem.TaxRate21 = 0;
            if (csItem.TaxRate22 == null)
                csItem.TaxRate22 = 0;
            if (csItem.TaxRate23 == null)
                csItem.TaxRate23 = 0;
            if (csItem.TaxRate24 == null)
                csItem.TaxRate24 = 0;
            if (csItem.TaxOrder21 == null)
                csItem.TaxOrder21 = 0;
            if (csItem.TaxOrder22 == null)
                csItem.TaxOrder22 = 0;
            if (csItem.TaxOrder23 == null)
                csItem.TaxOrder23 = 0;
            if (csItem.TaxOrder24 == null)
                csItem.TaxOrder24 = 0;
            return csItem;
        }
        /// <summary>
        /// Derives one selling price from the other. Each of the four sale slots adds its rate to
        /// bucket t1 to t4 according to its apply order, so slots with the same order add up, and
        /// orders outside 1 to 4 are ignored. The price then passes through the amount discount,
        /// the combined percentage discounts and one factor (100 + tk) / 100 per bucket, applied
        /// one after another, so later buckets compound on earlier ones. Results are rounded to two
        /// places with Math.Round's default round-half-to-even rule.
        /// </summary>
        public glitem GetItemSP(glitem Item)
        {
            // 100 is the percentage scale; 1 is the unit term in the per-order tax factors.
            decimal _roundKey = 100; decimal _roundOnValue = 1;
            Item = ReturnSPValue(Item);
            // SPCal never sets these item discount fields on its input, so on that path both are 0
            // and SRPItemDiscountAmt is not touched.
            if (Item.ItemDiscountAmt == null)
            {
                Item.ItemDiscountAmt = 0;
            }
            else
            {
                Item.SRPItemDiscountAmt = Item.ItemDiscountAmt;
            }
            if (Item.ItemDiscountPer == null)
            {
                Item.ItemDiscountPer = 0;
            }
            // Indices 0 to 3 always hold slots T1 to T4 in this order, which is how the tax
            // amounts map back to TaxAmount21 to TaxAmount24 whatever their apply order.
            var NItem = new List<TaxList>();
            var Nii = new TaxList();
            Nii.Name = "T1";
            Nii.Order = Item.TaxOrder21;
            Nii.TaxRate = Item.TaxRate21;
            NItem.Add(Nii);
            Nii = new TaxList();
            Nii.Name = "T2";
            Nii.Order = Item.TaxOrder22;
            Nii.TaxRate = Item.TaxRate22;
            NItem.Add(Nii);
            Nii = new TaxList();
            Nii.Name = "T3";
            Nii.Order = Item.TaxOrder23;
            Nii.TaxRate = Item.TaxRate23;
            NItem.Add(Nii);
            Nii = new TaxList();
            Nii.Name = "T4";
            Nii.Order = Item.TaxOrder24;
            Nii.TaxRate = Item.TaxRate24;
            NItem.Add(Nii);
            // Example: slot 1 at 10 with order 1 and slot 2 at 5 with order 1 give t1 = 15 and t2
            // = 0. Giving slot 2 order 2 instead gives t1 = 10 and t2 = 5.
            decimal? t1 = 0, t2 = 0, t3 = 0, t4 = 0;
            foreach (var i in NItem)
            {
                // A null order cannot match any case here; ReturnSPValue has already turned it
                // into 0, which falls to default.
                switch (i.Order)
                {
                    case 1:
                        t1 = t1 + i.TaxRate;
                        break;
                    case 2:
                        t2 = t2 + i.TaxRate;
                        break;
                    case 3:
                        t3 = t3 + i.TaxRate;
                        break;
                    case 4:
                        t4 = t4 + i.TaxRate;
                        break;
                    default:
                        break;
                }
            }
            //Total calculation
            if (Item.CalSPBeforeTax.GetValueOrDefault())
            {
                // Forward path. Example: before-tax price 100, amount discount 10, cash 5, trade
                // 5, t1 = 10, t2 = 5: 90 × 0.90 = 81, × 1.10 = 89.1, × 1.05 = 93.555, rounded to
                // 93.56. ItemDiscountPer is not part of this path.
                Item.SRPAfterTax = (Item.SRPBeforeTax - Item.SellingAmountDiscount) * ((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount)) / _roundKey) * ((_roundKey + t1) / _roundKey) * ((_roundKey + t2) / _roundKey) * ((_roundKey + t3) / _roundKey) * ((_roundKey + t4) / _roundKey);
                // Convert.ToDecimal turns a null result into 0 before rounding.
                Item.SRPAfterTax = Math.Round(Convert.ToDecimal(Item.SRPAfterTax), 2);
            }
            else
            {
                // Reverse path: divides by the same factors, with ItemDiscountPer added to the
                // percentage discounts, then adds back both amount discounts. Example: after-tax
                // price 99, trade 10, t1 = 10, everything else 0: 99 / (0.90 × 1.10) = 100. If the
                // three percentages total 100, the divisor is zero and decimal division throws
                // DivideByZeroException.
                Item.SRPBeforeTax = Item.SRPAfterTax / (((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _roundKey) * ((_roundKey + t1) / _roundKey) * ((_roundKey + t2) / _roundKey) * ((_roundKey + t3) / _roundKey) * ((_roundKey + t4) / _roundKey)) + Item.SellingAmountDiscount + Item.ItemDiscountAmt;
                Item.SRPBeforeTax = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax), 2);
            }
            // Both discount amounts are taken on the rounded before-tax price: 100 with trade 5
            // gives 5.00.
            Item.SellingTradeDiscountAmt = Math.Round(Convert.ToDecimal((Item.SRPBeforeTax * Item.SellingTradeDiscount) / _roundKey), 2);
            Item.SPCashDiscAmt = Math.Round(Convert.ToDecimal((Item.SRPBeforeTax * Item.SPCashDisc) / _roundKey), 2);
            // The tax base is the before-tax price less both amount discounts, scaled by the
            // percentage discounts. An order-1 slot takes its rate of that base; order 2 applies
            // it to base × (1 + t1/100); order 3 to base × (1 + (t1 + t2)/100), which sums the
            // earlier buckets instead of compounding them; order 4 does the same with t1 + t2 +
            // t3.
            NItem.ForEach(delegate (TaxList i)
            {
                switch (i.Order)
                {
                    case 1:
                        // Example from the forward trace: base 81 with a 10 rate gives 8.1.
                        i.TaxAmount = ((Item.SRPBeforeTax - Item.SellingAmountDiscount) - (Item.ItemDiscountAmt)) * ((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _roundKey) * i.TaxRate / _roundKey;
                        break;
                    case 2:
                        // Continuing the example: base 81, t1 = 10, a slot at 5 with order 2: 81 ×
                        // 1.10 × 5 / 100 = 4.455, stored as 4.46.
                        i.TaxAmount = ((Item.SRPBeforeTax - Item.SellingAmountDiscount) - (Item.ItemDiscountAmt)) * ((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _roundKey) * (_roundOnValue + t1 / _roundKey) * i.TaxRate / _roundKey;
                        break;
                    case 3:
                        i.TaxAmount = ((Item.SRPBeforeTax - Item.SellingAmountDiscount) - (Item.ItemDiscountAmt)) * ((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _roundKey) * (_roundOnValue + (t1 + t2) / _roundKey) * i.TaxRate / _roundKey;
                        break;
                    case 4:
                        i.TaxAmount = ((Item.SRPBeforeTax - Item.SellingAmountDiscount) - (Item.ItemDiscountAmt)) * ((_roundKey - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _roundKey) * (_roundOnValue + (t1 + t2 + t3) / _roundKey) * i.TaxRate / _roundKey;
                        break;
                }
            });
            // A slot whose order matched no case keeps TaxAmount null, which Convert.ToDecimal
            // turns into 0.
            Item.TaxAmount21 = Math.Round(Convert.ToDecimal(NItem[0].TaxAmount), 2);
            Item.TaxAmount22 = Math.Round(Convert.ToDecimal(NItem[1].TaxAmount), 2);
            Item.TaxAmount23 = Math.Round(Convert.ToDecimal(NItem[2].TaxAmount), 2);
            Item.TaxAmount24 = Math.Round(Convert.ToDecimal(NItem[3].TaxAmount), 2);
            return Item;
        }
        /// <summary>
        /// Copies the purchase inputs into a new glitem, then writes CPBeforeTax and CPAfterTax
        /// from _cpResult onto ItemModel. No other purchase field changes here.
        /// </summary>
        private async Task CPCal()
        {
            await Task.Yield();
            glitem cpReqModel = new glitem();
            cpReqModel.CPBeforeTax = ItemModel.CPBeforeTax;
            cpReqModel.CPAfterTax = ItemModel.CPAfterTax;
            cpReqModel.SchemePurchase = ItemModel.SchemePurchase;
            cpReqModel.AmountDiscountPurchase = ItemModel.AmountDiscountPurchase;
            cpReqModel.CashDiscountPurchase = ItemModel.CashDiscountPurchase;
            cpReqModel.CalCPBeforetax = ItemModel.CalCPBeforetax;
            cpReqModel.TaxRate11 = ItemModel.TaxRate11;
            cpReqModel.TaxRate12 = ItemModel.TaxRate12;
            cpReqModel.TaxRate13 = ItemModel.TaxRate13;
            cpReqModel.TaxRate14 = ItemModel.TaxRate14;
            cpReqModel.TaxOrder11 = ItemModel.TaxOrder11;
            cpReqModel.TaxOrder12 = ItemModel.TaxOrder12;
            cpReqModel.TaxOrder13 = ItemModel.TaxOrder13;
            cpReqModel.TaxOrder14 = ItemModel.TaxOrder14;
            cpReqModel.Fk_ItemTax_Name11 = ItemModel.Fk_ItemTax_Name11;
            cpReqModel.Fk_ItemTax_Name12 = ItemModel.Fk_ItemTax_Name12;
            cpReqModel.Fk_ItemTax_Name13 = ItemModel.Fk_ItemTax_Name13;
            cpReqModel.Fk_ItemTax_Name14 = ItemModel.Fk_ItemTax_Name14;

            // Only the two cost prices are written back.
            ItemModel.CPBeforeTax = _cpResult.CPBeforeTax;
            ItemModel.CPAfterTax = _cpResult.CPAfterTax;
        }
        /// <summary>
        /// Recalculates the selling price from whichever price field is currently editable and
        /// passes the full result up through OnSPCalculated.
        /// </summary>
        private async Task SPCal()
        {
            // Yields first, so a caller that does not await, such as RemoveTax, gets control back
            // before anything is computed.
            await Task.Yield();
            // The == true test treats a null flag as after-tax mode, matching the
            // GetValueOrDefault checks that set the fields' disabled state.
            var obj = ItemModel.CalSPBeforeTax == true
                ? ItemModel.SRPBeforeTax
                : ItemModel.SRPAfterTax;
            // A zero or negative input leaves both prices untouched. A null price passes this
            // check, since a lifted comparison with null is false, and GetItemSP then computes
            // from 0.
            if (obj <= 0)
                return;

            // The calculation runs on a copy that holds only the selling fields, so GetItemSP's
            // null-to-zero rewrites and derived amounts do not land on ItemModel.
            var cpReqModel = new glitem
            {
                CalSPBeforeTax = ItemModel.CalSPBeforeTax,
                Fk_ItemTax_Name21 = ItemModel.Fk_ItemTax_Name21,
                Fk_ItemTax_Name22 = ItemModel.Fk_ItemTax_Name22,
                Fk_ItemTax_Name23 = ItemModel.Fk_ItemTax_Name23,
                Fk_ItemTax_Name24 = ItemModel.Fk_ItemTax_Name24,
                TaxOrder21 = ItemModel.TaxOrder21,
                TaxOrder22 = ItemModel.TaxOrder22,
                TaxOrder23 = ItemModel.TaxOrder23,
                TaxOrder24 = ItemModel.TaxOrder24,
                TaxRate21 = ItemModel.TaxRate21,
                TaxRate22 = ItemModel.TaxRate22,
                TaxRate23 = ItemModel.TaxRate23,
                TaxRate24 = ItemModel.TaxRate24,
                SRPBeforeTax = ItemModel.SRPBeforeTax,
                SRPAfterTax = ItemModel.SRPAfterTax,
                SellingTradeDiscount = ItemModel.SellingTradeDiscount,
                SPCashDisc = ItemModel.SPCashDisc,
                SellingAmountDiscount = ItemModel.SellingAmountDiscount
            };

            _spResult = GetItemSP(cpReqModel);

            // Only the two prices are copied back; the bindings show them on the next render.
            ItemModel.SRPBeforeTax = _spResult.SRPBeforeTax;
            ItemModel.SRPAfterTax = _spResult.SRPAfterTax;
            // The parent is notified after ItemModel already holds the new prices.
            await OnSPCalculated.InvokeAsync(_spResult);
        }
        /// <summary>
        /// Zeroes the purchase prices and discounts and clears all four purchase tax slots: names
        /// and orders to null, rates to 0.
        /// </summary>
        private void ResetCostPriceValues()
        {
            ItemModel.CPBeforeTax = 0;
            ItemModel.CPAfterTax = 0;
            ItemModel.SchemePurchase = 0;
            ItemModel.CashDiscountPurchase = 0;
            ItemModel.AmountDiscountPurchase = 0;
            ItemModel.Fk_ItemTax_Name11 = null;
            ItemModel.Fk_ItemTax_Name12 = null;
            ItemModel.Fk_ItemTax_Name13 = null;
            ItemModel.Fk_ItemTax_Name14 = null;
            ItemModel.TaxOrder11 = null;
            ItemModel.TaxOrder12 = null;
            ItemModel.TaxOrder13 = null;
            ItemModel.TaxOrder14 = null;
            ItemModel.TaxRate11 = 0;
            ItemModel.TaxRate12 = 0;
            ItemModel.TaxRate13 = 0;
            ItemModel.TaxRate14 = 0;
        }
        /// <summary>
        /// Layout flags switched by RemoveCostDiv and ShowCostDiv.
        /// </summary>
        private bool CostPriceDivVisible = true;
        private bool ItemPricingDetailVisible = true;
        private bool SamePurchaseSaleTaxDivVisible = true;
        /// <summary>
        /// When check is true, hides the cost section, shows the ShowCPDiv block, unlinks purchase
        /// and sale taxes, and zeroes the purchase prices and discounts.
        /// </summary>
        private void RemoveCostDiv(bool check)
        {
            // Any other value only re-renders.
            if (check == true)
            {
                CostPriceDivVisible = false;
                ShowCPDivVisible = true;
                ItemPricingDetailVisible = false;
                SalesTaxVisible = true;
                SamePurchaseSaleTaxDivVisible = false;
                ItemModel.SamePurchaseSaleTax = false;
                ItemModel.CPBeforeTax = 0;
                ItemModel.CPAfterTax = 0;
                // SamePurchaseSaleTax was just set to false, so these calls hide purchase rows 2
                // to 4 and clear only their purchase slots; sale slots and sale rows stay as they
                // are. Each call starts its own SPCal.
                RemoveTax("PTax2", "STax2");
                RemoveTax("PTax3", "STax3");
                RemoveTax("PTax4", "STax4");
                ItemModel.Fk_ItemTax_Name11 = null;
                ItemModel.SchemePurchase = 0;
                ItemModel.CashDiscountPurchase = 0;
                ItemModel.AmountDiscountPurchase = 0;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Starts false, so the ShowCPDiv block is hidden until RemoveCostDiv(true) runs.
        /// </summary>
        private bool ShowCPDivVisible;
        bool SalesTaxVisible;
        /// <summary>
        /// When check is true, restores the cost section, hides ShowCPDiv, links purchase and sale
        /// taxes, and resets the purchase prices, discounts and rows 2 to 4.
        /// </summary>
        private void ShowCostDiv(bool check)
        {
            if (check == true)
            {
                CostPriceDivVisible = true;
                ShowCPDivVisible = false;
                ItemPricingDetailVisible = true;
                ItemModel.ShowCostPrice = false;
                // Linking is set before the RemoveTax calls, so, unlike in RemoveCostDiv, they
                // also clear sale slots 2 to 4. Sale rows stay visible because only purchase ids
                // are hidden.
                ItemModel.SamePurchaseSaleTax = true;
                SamePurchaseSaleTaxDivVisible = true;
                ItemModel.HideCostPrice = false;
                ItemModel.CPBeforeTax = 0;
                ItemModel.CPAfterTax = 0;
                RemoveTax("PTax2", "STax2");
                RemoveTax("PTax3", "STax3");
                RemoveTax("PTax4", "STax4");
                ItemModel.Fk_ItemTax_Name11 = null;
                ItemModel.SchemePurchase = 0;
                ItemModel.CashDiscountPurchase = 0;
                ItemModel.AmountDiscountPurchase = 0;
                // With taxes now linked, this always ends false.
                SalesTaxVisible = !ItemModel.SamePurchaseSaleTax.GetValueOrDefault();
            }
            StateHasChanged();
        }
        /// <summary>
        /// One entry per tax row; the index is the slot number minus one. OnInitialized replaces
        /// both arrays with row 1 visible.
        /// </summary>
        bool[] PurchaseTaxVisibility = new bool[4];
        bool[] SaleTaxVisibility = new bool[4];
        /// <summary>
        /// Any group other than "PTax" targets the sale rows. It reveals the lowest hidden index:
        /// [true, false, true, false] becomes [true, true, true, false].
        /// </summary>
        private void AddTax(string group)
        {
            var targetArray = group == "PTax" ? PurchaseTaxVisibility : SaleTaxVisibility;
            for (int i = 0; i < targetArray.Length; i++)
            {
                if (!targetArray[i])
                {
                    targetArray[i] = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Hides the row; a sale row ("STaxn") clears its sale slot, a purchase row ("PTaxn") its
        /// purchase slot, plus the matching sale slot when taxes are linked. Then it recalculates
        /// the selling price (the cost price is worked out in form 2). The slot number is the
        /// digits in the id, so "PTax3" gives 3. An id without digits makes int.Parse throw
        /// FormatException. SPCal is started without awaiting, so its effects can land after this
        /// method returns.
        /// </summary>
        private void RemoveTax(string id, string STax)
        {
            // Extract the numeric part from the ID
            int taxNo = int.Parse(new string(id.Where(char.IsDigit).ToArray()));
            // Nothing here calls StateHasChanged, so the hidden row shows once the triggering
            // handler re-renders.
            SetTaxVisibility(id, false);
            if (id.StartsWith("STax"))
            {
                // A null name, a null order and rate 0 leave the slot out of GetItemSP, since a
                // null order becomes 0.
                SetSaleTaxValues(taxNo, null, null, 0);
            }
            else
            {
                SetPurchaseTaxValues(taxNo, null, null, 0);
                // Linked taxes mirror the purchase removal onto the sale slot with the same
                // number.
                if (ItemModel.SamePurchaseSaleTax == true)
                {
                    SetSaleTaxValues(taxNo, null, null, 0);
                }
            }
            SPCal();
        }
        /// <summary>
        /// Maps "PTaxn" or "STaxn" to index n - 1. Ids with another prefix change nothing; a number
        /// outside 1 to 4, such as in "STax5", throws IndexOutOfRangeException.
        /// </summary>
        private void SetTaxVisibility(string id, bool visible)
        {
            int taxNo = int.Parse(new string(id.Where(char.IsDigit).ToArray()));
            if (id.StartsWith("PTax"))
            {
                PurchaseTaxVisibility[taxNo - 1] = visible;
            }
            else if (id.StartsWith("STax"))
            {
                SaleTaxVisibility[taxNo - 1] = visible;
            }
        }
        /// <summary>
        /// Writes the name, order and rate of one purchase slot. Numbers outside 1 to 4 do nothing.
        /// </summary>
        private void SetPurchaseTaxValues(int taxNo, string taxValue, int? order, decimal rate)
        {
            switch (taxNo)
            {
                case 1:
                    ItemModel.Fk_ItemTax_Name11 = taxValue;
                    ItemModel.TaxOrder11 = order;
                    ItemModel.TaxRate11 = rate;
                    break;
                case 2:
                    ItemModel.Fk_ItemTax_Name12 = taxValue;
                    ItemModel.TaxOrder12 = order;
                    ItemModel.TaxRate12 = rate;
                    break;
                case 3:
                    ItemModel.Fk_ItemTax_Name13 = taxValue;
                    ItemModel.TaxOrder13 = order;
                    ItemModel.TaxRate13 = rate;
                    break;
                case 4:
                    ItemModel.Fk_ItemTax_Name14 = taxValue;
                    ItemModel.TaxOrder14 = order;
                    ItemModel.TaxRate14 = rate;
                    break;
            }
        }
        /// <summary>
        /// Sale counterpart, writing the 2n fields; numbers outside 1 to 4 do nothing.
        /// </summary>
        private void SetSaleTaxValues(int taxNo, string taxValue, int? order, decimal rate)
        {
            switch (taxNo)
            {
                case 1:
                    ItemModel.Fk_ItemTax_Name21 = taxValue;
                    ItemModel.TaxOrder21 = order;
                    ItemModel.TaxRate21 = rate;
                    break;
                case 2:
                    ItemModel.Fk_ItemTax_Name22 = taxValue;
                    ItemModel.TaxOrder22 = order;
                    ItemModel.TaxRate22 = rate;
                    break;
                case 3:
                    ItemModel.Fk_ItemTax_Name23 = taxValue;
                    ItemModel.TaxOrder23 = order;
                    ItemModel.TaxRate23 = rate;
                    break;
                case 4:
                    ItemModel.Fk_ItemTax_Name24 = taxValue;
                    ItemModel.TaxOrder24 = order;
                    ItemModel.TaxRate24 = rate;
                    break;
            }
        }
        /// <summary>
        /// Shows the sale tax section exactly when purchase and sale taxes are not linked. A null
        /// flag counts as not linked.
        /// </summary>
        private void OnSamePurchaseSaleTaxChanged()
        {
            HideShowSTax(!ItemModel.SamePurchaseSaleTax.GetValueOrDefault());
        }
        private void HideShowSTax(bool action)
        {
            SalesTaxVisible = action;
        }
        /// <summary>
        /// Handler for a purchase tax pick in slot n: stores the name, looks up the rate, sets the
        /// purchase order to 1 and recalculates the cost price. When taxes are linked, it also
        /// fills the sale slot and recalculates the selling price.
        /// </summary>
        private async Task PTaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            // A null value leaves the name null.
            string selected = Dropdown.Value?.ToString();
            switch (TaxRateID)
            {
                case 1: ItemModel.Fk_ItemTax_Name11 = selected; break;
                case 2: ItemModel.Fk_ItemTax_Name12 = selected; break;
                case 3: ItemModel.Fk_ItemTax_Name13 = selected; break;
                case 4: ItemModel.Fk_ItemTax_Name14 = selected; break;
            }
            // While taxes are linked, this call also copies the name and the purchase order as it
            // stood before PTaxOrder below sets it. When the rate is 0, it clears the sale name
            // and order instead.
            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);
            // Each pick forces the purchase slot's order to 1.
            PTaxOrder($"PTax{TaxRateID}Or");
            // Awaited in full, so the second debounced call starts only after this call's delay
            // and calculation have finished.
            await DebouncedCalc(async () => await CPCal());
            if (ItemModel.SamePurchaseSaleTax.GetValueOrDefault())
            {
                // Runs after PTaxOrder, so the copied sale order is now 1, and TaxRate2n gets the
                // same rate.
                UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
                await DebouncedCalc(async () => await SPCal());
            }
        }
        /// <summary>
        /// Maps element ids to purchase slots; an unknown id is ignored.
        /// </summary>
        private void PTaxOrder(string id)
        {
            switch (id)
            {
                case "PTax1Or": ItemModel.TaxOrder11 = 1; break;
                case "PTax2Or": ItemModel.TaxOrder12 = 1; break;
                case "PTax3Or": ItemModel.TaxOrder13 = 1; break;
                case "PTax4Or": ItemModel.TaxOrder14 = 1; break;
                default: break;
            }
        }
        /// <summary>
        /// Handler for a sale tax pick ("STaxnIn"): stores the name in sale slot n, looks up its
        /// rate into TaxRate2n, defaults that slot's apply order to 1 and recalculates the selling
        /// price.
        /// </summary>
        private async Task STaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            SetSalesTaxValue(STaxID, Dropdown.Value?.ToString());
            // The "TaxRate2n" id makes SetPurchaseTaxRate write the sale rate. While taxes are
            // linked, UpdateTaxRate also rewrites this sale slot's name and order from the
            // purchase slot.
            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
            // Runs after UpdateTaxRate, so the sale order is 1 even when the linked copy set
            // another value.
            SetSalesTaxOrder(TaxRateID, 1);
            // Several quick picks collapse into one recalculation, about 120 ms after the last
            // one.
            await DebouncedCalc(async () => await SPCal());
        }
        /// <summary>
        /// Handles apply-order changes for purchase rows 2 to 4, passed as "Tax2Or" to "Tax4Or";
        /// other ids change nothing. int.Parse throws on an empty or null value. When taxes are
        /// linked, the same order goes to the sale slot, and both prices are recalculated in one
        /// debounced call, selling price first.
        /// </summary>
        private async Task PTxOrChange(ChangeEventArgs DD, string ID)
        {
            string newValue = DD.Value?.ToString();
            switch (ID)
            {
                case "Tax2Or": ItemModel.TaxOrder12 = int.Parse(newValue); break;
                case "Tax3Or": ItemModel.TaxOrder13 = int.Parse(newValue); break;
                case "Tax4Or": ItemModel.TaxOrder14 = int.Parse(newValue); break;
            }
            if (ItemModel.SamePurchaseSaleTax.GetValueOrDefault())
            {
                switch (ID)
                {
                    case "Tax2Or": ItemModel.TaxOrder22 = int.Parse(newValue); break;
                    case "Tax3Or": ItemModel.TaxOrder23 = int.Parse(newValue); break;
                    case "Tax4Or": ItemModel.TaxOrder24 = int.Parse(newValue); break;
                }
            }
            await DebouncedCalc(async () => { await SPCal(); await CPCal(); });
        }
        /// <summary>
        /// Accepts both purchase ids "TaxRate1n" and sale ids "TaxRate2n"; an unknown id is
        /// ignored.
        /// </summary>
        private void SetPurchaseTaxRate(string taxRateId, decimal rate)
        {
            switch (taxRateId)
            {
                case "TaxRate11": ItemModel.TaxRate11 = rate; break;
                case "TaxRate12": ItemModel.TaxRate12 = rate; break;
                case "TaxRate13": ItemModel.TaxRate13 = rate; break;
                case "TaxRate14": ItemModel.TaxRate14 = rate; break;
                case "TaxRate21": ItemModel.TaxRate21 = rate; break;
                case "TaxRate22": ItemModel.TaxRate22 = rate; break;
                case "TaxRate23": ItemModel.TaxRate23 = rate; break;
                case "TaxRate24": ItemModel.TaxRate24 = rate; break;
            }
        }
        /// <summary>
        /// Any number outside 1 to 4 gives null.
        /// </summary>
        private int? GetPurchaseTaxOrder(int taxNo) => taxNo switch
        {
            1 => ItemModel.TaxOrder11,
            2 => ItemModel.TaxOrder12,
            3 => ItemModel.TaxOrder13,
            4 => ItemModel.TaxOrder14,
            _ => default
        };
        /// <summary>
        /// Numbers outside 1 to 4 do nothing.
        /// </summary>
        private void SetSalesTaxOrder(int taxNo, int? value)
        {
            switch (taxNo)
            {
                case 1: ItemModel.TaxOrder21 = value; break;
                case 2: ItemModel.TaxOrder22 = value; break;
                case 3: ItemModel.TaxOrder23 = value; break;
                case 4: ItemModel.TaxOrder24 = value; break;
            }
        }
        /// <summary>
        /// Keyed by the select's element id, "STax1In" to "STax4In"; other ids change nothing.
        /// </summary>
        private void SetSalesTaxValue(string staxId, string value)
        {
            switch (staxId)
            {
                case "STax1In": ItemModel.Fk_ItemTax_Name21 = value; break;
                case "STax2In": ItemModel.Fk_ItemTax_Name22 = value; break;
                case "STax3In": ItemModel.Fk_ItemTax_Name23 = value; break;
                case "STax4In": ItemModel.Fk_ItemTax_Name24 = value; break;
            }
        }
        /// <summary>
        /// Turns the selected tax id into a rate by finding the option with that value in the
        /// "TaxRate" list and parsing its text. For example, an option with value "7" and text
        /// "12.5" gives 12.5 when "7" is selected. The rate goes to the field named by TaxRateID.
        /// </summary>
        private void UpdateTaxRate(ChangeEventArgs Dropdown, int TaxNo, string TaxRateID, string STaxID)
        {
            string selectedValue = Dropdown.Value?.ToString();
            decimal rate = 0;
            string rateText = null;
            if (_dropdowns.TryGetValue("TaxRate", out var taxRateDropdownItems))
            {
                rateText = taxRateDropdownItems.FirstOrDefault(x => x.Value == selectedValue)?.Text;
            }
            // With no list, no matching option, or text that does not parse under the current
            // culture, TryParse leaves the rate at 0.
            decimal.TryParse(rateText, out rate);
            SetPurchaseTaxRate(TaxRateID, rate);
            // With linked taxes, a positive rate copies the selected id and the purchase slot's
            // current order into sale slot TaxNo. A zero rate clears that sale name and order but
            // does not change the sale rate here.
            if (ItemModel.SamePurchaseSaleTax.GetValueOrDefault())
            {
                if (rate > 0)
                {
                    SetSalesTaxValue(STaxID, selectedValue);
                    var orderValue = GetPurchaseTaxOrder(TaxNo);
                    SetSalesTaxOrder(TaxNo, orderValue);
                }
                else
                {
                    SetSalesTaxValue(STaxID, null);
                    SetSalesTaxOrder(TaxNo, default);
                }
            }
        }
        /// <summary>
        /// Same lookup as in UpdateTaxRate, but the indexer throws KeyNotFoundException when the
        /// "TaxRate" list has not loaded yet.
        /// </summary>
        private decimal GetTaxRateFromDropdown(string value)
        {
            var item = _dropdowns["TaxRate"].FirstOrDefault(x => x.Value == value);
            return item != null && decimal.TryParse(item.Text, out decimal rate) ? rate : 0;
        }
        /// <summary>
        /// isPurchase selects the 1n fields, otherwise the 2n fields; numbers outside 1 to 4 do
        /// nothing.
        /// </summary>
        private void SetTaxRate(int taxNo, bool isPurchase, decimal rate)
        {
            if (isPurchase)
            {
                switch (taxNo)
                {
                    case 1: ItemModel.TaxRate11 = rate; break;
                    case 2: ItemModel.TaxRate12 = rate; break;
                    case 3: ItemModel.TaxRate13 = rate; break;
                    case 4: ItemModel.TaxRate14 = rate; break;
                }
            }
            else
            {
                switch (taxNo)
                {
                    case 1: ItemModel.TaxRate21 = rate; break;
                    case 2: ItemModel.TaxRate22 = rate; break;
                    case 3: ItemModel.TaxRate23 = rate; break;
                    case 4: ItemModel.TaxRate24 = rate; break;
                }
            }
        }
        /// <summary>
        /// Copies the name, order and rate of purchase slot n to sale slot n.
        /// </summary>
        private void CopyPurchaseToSellingTax(int taxNo)
        {
            switch (taxNo)
            {
                case 1:
                    ItemModel.Fk_ItemTax_Name21 = ItemModel.Fk_ItemTax_Name11;
                    ItemModel.TaxOrder21 = ItemModel.TaxOrder11;
                    ItemModel.TaxRate21 = ItemModel.TaxRate11;
                    break;
                case 2:
                    ItemModel.Fk_ItemTax_Name22 = ItemModel.Fk_ItemTax_Name12;
                    ItemModel.TaxOrder22 = ItemModel.TaxOrder12;
                    ItemModel.TaxRate22 = ItemModel.TaxRate12;
                    break;
                case 3:
                    ItemModel.Fk_ItemTax_Name23 = ItemModel.Fk_ItemTax_Name13;
                    ItemModel.TaxOrder23 = ItemModel.TaxOrder13;
                    ItemModel.TaxRate23 = ItemModel.TaxRate13;
                    break;
                case 4:
                    ItemModel.Fk_ItemTax_Name24 = ItemModel.Fk_ItemTax_Name14;
                    ItemModel.TaxOrder24 = ItemModel.TaxOrder14;
                    ItemModel.TaxRate24 = ItemModel.TaxRate14;
                    break;
            }
        }
        /// <summary>
        /// A no-op unless purchase and sale taxes are linked; then it clears sale slot n the same
        /// way RemoveTax does.
        /// </summary>
        private void ClearLinkedSellingTax(int taxNo)
        {
            if (!ItemModel.SamePurchaseSaleTax.GetValueOrDefault()) return;
            switch (taxNo)
            {
                case 1:
                    ItemModel.Fk_ItemTax_Name21 = null;
                    ItemModel.TaxOrder21 = null;
                    ItemModel.TaxRate21 = 0;
                    break;
                case 2:
                    ItemModel.Fk_ItemTax_Name22 = null;
                    ItemModel.TaxOrder22 = null;
                    ItemModel.TaxRate22 = 0;
                    break;
                case 3:
                    ItemModel.Fk_ItemTax_Name23 = null;
                    ItemModel.TaxOrder23 = null;
                    ItemModel.TaxRate23 = 0;
                    break;
                case 4:
                    ItemModel.Fk_ItemTax_Name24 = null;
                    ItemModel.TaxOrder24 = null;
                    ItemModel.TaxRate24 = 0;
                    break;
            }
        }
        /// <summary>
        /// Source for the pending delay, replaced on every DebouncedCalc call.
        /// </summary>
        private CancellationTokenSource? _calcCts;
        /// <summary>
        /// Debounces by 120 ms: each call cancels the previous delay, so of calls closer together
        /// than that, only the last one runs calc. Example: calls at 0 and 50 ms; the first delay
        /// is cancelled at 50 ms and returns quietly, and the second runs calc at about 170 ms. The
        /// token is not passed to calc, so a calculation that has already started is not stopped.
        /// </summary>
        private async Task DebouncedCalc(Func<Task> calc)
        {
            _calcCts?.Cancel();
            _calcCts = new CancellationTokenSource();
            try
            {
                // Only TaskCanceledException is caught. It is swallowed whether it comes from the
                // delay or from calc itself, while other exceptions from calc reach the calling
                // handler.
                await Task.Delay(120, _calcCts.Token);
                await calc();
            }
            catch (TaskCanceledException) { }
        }
        /// <summary>
        /// Validation has already passed when this runs; without IsJsReady, the save is skipped
        /// without any notice.
        /// </summary>
        private async Task Submit()
        {
            if (!IsJsReady)
                return;
            // The parent receives the same ItemModel instance the form edits, not a copy.
            await OnSave.InvokeAsync(ItemModel);
        }
        /// <summary>
        /// Working row for one sale tax slot inside GetItemSP. Name only labels it T1 to T4.
        /// </summary>
        public class TaxList
        {
            public string Name { get; set; }
            /// <summary>
            /// Copied from TaxOrder2n; it picks both the bucket and the tax amount formula.
            /// </summary>
            public int? Order { get; set; }
            public decimal? TaxRate { get; set; }
            /// <summary>
            /// Set only for orders 1 to 4; otherwise it stays null and ends up as 0.
            /// </summary>
            public decimal? TaxAmount { get; set; }
            public decimal? TaxAmount1 { get; set; }
        }
    }
}
