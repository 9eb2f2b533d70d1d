/*
 * Renders a modal form that records a partial payment against a bill, taking a cash amount, a
 * chosen bank with its amount and a chosen wallet with its amount, and posts the result to the
 * point-of-sale API. Once parameters arrive with a non-null CompId, OnParametersSetAsync fills an
 * option cache from the dropdown service, and the render code reads that cache by property name to
 * build the bank and wallet selects. Every input binds straight into Model, and the EditForm
 * validates it through data annotations using an EditContext built once in OnInitialized. Only a
 * valid submit reaches HandlePartialPayment, which posts the model and then either closes this
 * modal and opens the success modal through JavaScript or shows the server's error text.
 */
using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CalteMex.Models.OtherClass;
using System.Net.Http.Json;

namespace CalteMex.Components.POSBillingPages.BillingCommonPages
{
    /// <summary>
    /// The markup is built in code through BuildRenderTree, so every element and attribute is
    /// emitted in the order the builder calls appear.
    /// </summary>
    public class PartialPayment : BasePage
    {
        /// <summary>
        /// Used to close and open modals, show errors and hide the loader, each through a global
        /// script function called by name.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }

        /// <summary>
        /// Supplies the HttpClient for HandlePartialPayment; a client is requested on each submit,
        /// not kept in a field.
        /// </summary>
        [Inject]
        private PelmeNia.APIDataTransfer.IApiPathFactory ApiFactory { get; set; }

        /// <summary>
        /// Created in OnInitialized around the Model present then; the EditForm validates and
        /// tracks fields through this same context, so it has to exist before the first render.
        /// </summary>
        private EditContext editContext;
        /// <summary>
        /// Returns the option list for each model property marked with the dropdown attribute;
        /// called only from OnParametersSetAsync.
        /// </summary>
        [Inject]
        private FormDropdownService DropdownService { get; set; }


        /// <summary>
        /// Bill being paid: BillNo and BillAmount are shown as headings, and the change bindings
        /// write the entered payment fields directly into this object, which is then posted as is.
        /// </summary>
        [Parameter]
        public billing Model { get; set; } = new();

        /// <summary>
        /// Attached to editContext; HandlePartialPayment clears it at the start of every submit.
        /// </summary>
        private ValidationMessageStore messageStore;

        /// <summary>
        /// Option lists keyed by model property name, each a list of (Value, Text) pairs for one
        /// select. The render code reads only the keys Fk_Lr_Bank_Name and Fk_Lr_Wallet_Name, and a
        /// missing key leaves that select with just its placeholder option.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();
        /// <summary>
        /// Set after the first complete load so later parameter updates skip the service; stays
        /// false while CompId is null or if a load throws part way.
        /// </summary>
        private bool _dropdownLoaded = false;

        /// <summary>
        /// Shared label style for the three amount inputs; the bank and wallet labels carry the
        /// same class string written inline in their markup.
        /// </summary>
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// Sequence numbers are fixed constants the renderer uses to match output between renders,
        /// so they must not depend on data; the option loops reuse the same numbers on every pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Outer entry modal; script functions find it by the id PartialPaymentPpUp, which is
            // also the id HandlePartialPayment closes after a successful post.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "ModalCT DyNe");
            __builder.AddAttribute(2, "style", "z-index:2000000000;");
            __builder.AddAttribute(3, "id", "PartialPaymentPpUp");
            // The close button calls the same CT.CePpById script with this modal's id that
            // HandlePartialPayment calls on success, so both close it the same way.
            __builder.AddMarkupContent(4, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'PartialPaymentPpUp',});\"> &times;</span>\r\n\r\n    ");

            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "Pg20 TtAnCr");
            __builder.AddMarkupContent(7, "<h3>Partial Payment</h3>\r\n        ");

            __builder.OpenElement(8, "h3");
            __builder.AddContent(9, "Bill No:- ");
            __builder.AddContent(10, Model.BillNo);
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n        ");

            __builder.OpenElement(12, "h3");
            __builder.AddContent(13, "Bill Amount:- ");
            __builder.AddContent(14, Model.BillAmount);
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\r\n        ");

            // EditForm receives the prebuilt editContext rather than a model, and OnValidSubmit
            // calls HandlePartialPayment only when validation reports no errors.
            __builder.OpenComponent<EditForm>(16);
            __builder.AddComponentParameter(17, "EditContext", editContext);
            __builder.AddComponentParameter(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePartialPayment));
            __builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => __builder2 =>
            {
                // Applies the model's data-annotation rules on submit and on field changes,
                // supplying the messages shown by the ValidationMessage components below.
                __builder2.OpenComponent<DataAnnotationsValidator>(20);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\r\n            ");

                __builder2.OpenElement(22, "div");
                __builder2.AddAttribute(23, "id", "CreateOrEditPayment");
                __builder2.OpenElement(24, "div");
                __builder2.AddAttribute(25, "class", "DyFx FxWp");

                // Cash payment
                __builder2.OpenElement(26, "div");
                __builder2.AddAttribute(27, "class", "FxWhFl100 Pg2 MnTp5 MnBm5");
                __builder2.OpenElement(28, "div");
                __builder2.AddAttribute(29, "class", "PnRe Wh100p");
                __builder2.OpenElement(30, "input");
                __builder2.AddAttribute(31, "id", "CashPayment");
                __builder2.AddAttribute(32, "type", "text");
                __builder2.AddAttribute(33, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(34, "placeholder", GetDisplayName(typeof(billing), "CashPayment"));
                __builder2.AddAttribute(35, "autocomplete", "off");
                // The text is converted to the nullable decimal on change, with empty text
                // becoming null, and the formatted value is written back to the input.
                __builder2.AddAttribute(150, "value", BindConverter.FormatValue(Model.CashPayment));
                __builder2.AddAttribute(151, "onchange", EventCallback.Factory.CreateBinder(this, __value => Model.CashPayment = __value, Model.CashPayment));
                // Marks value as the attribute the onchange handler updates, so the renderer keeps
                // its record of it in step with what the user entered.
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(36, "\r\n\r\n                            ");
                __builder2.OpenElement(37, "label");
                __builder2.AddAttribute(38, "class", LabelClass);
                __builder2.AddContent(39, GetDisplayName(typeof(billing), "CashPayment"));
                __builder2.AddMarkupContent(40, "\r\n                                ");
                __builder2.AddMarkupContent(41, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(42, "\r\n                        ");
                __builder2.OpenElement(43, "div");
                __builder2.AddAttribute(44, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                // Shows messages recorded for CashPayment; the expression only identifies the
                // field, it does not read its value.
                __builder2.OpenComponent<ValidationMessage<decimal?>>(45);
                __builder2.AddComponentParameter(46, "For", (Expression<Func<decimal?>>)(() => Model.CashPayment));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(47, "\r\n\r\n                    ");

                // Bank
                __builder2.OpenElement(48, "div");
                __builder2.AddAttribute(49, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
                __builder2.OpenElement(50, "div");
                __builder2.AddAttribute(51, "class", "PnRe Wh100p");
                __builder2.OpenElement(52, "select");
                __builder2.AddAttribute(53, "id", "Fk_Lr_Bank_Name");
                __builder2.AddAttribute(54, "class", "TxBxCnAe ReFs CrBrTeCrBrTe");
                __builder2.AddAttribute(55, "style", "height: 35px;");
                // With required and an empty-valued first option, the browser refuses to submit
                // the form while the placeholder is selected, before any Blazor validation runs.
                __builder2.AddAttribute(56, "required");
                __builder2.AddAttribute(57, "value", BindConverter.FormatValue(Model.Fk_Lr_Bank_Name));
                // Binds the selected option's value string to Fk_Lr_Bank_Name.
                __builder2.AddAttribute(58, "onchange", EventCallback.Factory.CreateBinder(this, __value => Model.Fk_Lr_Bank_Name = __value, Model.Fk_Lr_Bank_Name));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(59, "option");
                // A value attribute given no argument is emitted empty, so selecting the
                // placeholder binds an empty string.
                __builder2.AddAttribute(60, "value");
                __builder2.AddContent(61, "Select Bank");
                __builder2.CloseElement();
                // Options are added only when the cache holds this key; until OnParametersSetAsync
                // finishes, the select shows just the placeholder, and the render that follows the
                // load adds the options.
                if (_dropdownCache.TryGetValue("Fk_Lr_Bank_Name", out var bankOptions))
                {
                    foreach (var option in bankOptions)
                    {
                        __builder2.OpenElement(62, "option");
                        __builder2.AddAttribute(63, "value", option.Value);
                        __builder2.AddContent(64, option.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(65, "\r\n                            ");
                __builder2.AddMarkupContent(66, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">\r\n                                Bank\r\n                                <span class=\"CrRd\"> *</span></label>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(67, "\r\n                        ");
                __builder2.OpenElement(68, "div");
                __builder2.AddAttribute(69, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(70);
                __builder2.AddComponentParameter(71, "For", (Expression<Func<string>>)(() => Model.Fk_Lr_Bank_Name));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(72, "\r\n                    ");

                // Bank payment
                __builder2.OpenElement(73, "div");
                __builder2.AddAttribute(74, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
                __builder2.OpenElement(75, "div");
                __builder2.AddAttribute(76, "class", "PnRe Wh100p");
                __builder2.OpenElement(77, "input");
                __builder2.AddAttribute(78, "id", "BankPayment");
                __builder2.AddAttribute(79, "type", "text");
                __builder2.AddAttribute(80, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(81, "placeholder", GetDisplayName(typeof(billing), "BankPayment"));
                __builder2.AddAttribute(82, "autocomplete", "off");
                // Same change binding as the cash field, applied to BankPayment.
                __builder2.AddAttribute(152, "value", BindConverter.FormatValue(Model.BankPayment));
                __builder2.AddAttribute(153, "onchange", EventCallback.Factory.CreateBinder(this, __value => Model.BankPayment = __value, Model.BankPayment));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(83, "\r\n\r\n                            ");
                __builder2.OpenElement(84, "label");
                __builder2.AddAttribute(85, "class", LabelClass);
                __builder2.AddContent(86, GetDisplayName(typeof(billing), "BankPayment"));
                __builder2.AddMarkupContent(87, "\r\n                                ");
                __builder2.AddMarkupContent(88, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(89, "\r\n                        ");
                __builder2.OpenElement(90, "div");
                __builder2.AddAttribute(91, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(92);
                __builder2.AddComponentParameter(93, "For", (Expression<Func<decimal?>>)(() => Model.BankPayment));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(94, "\r\n\r\n                    ");

                // Wallet
                __builder2.OpenElement(95, "div");
                __builder2.AddAttribute(96, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
                __builder2.OpenElement(97, "div");
                __builder2.AddAttribute(98, "class", "PnRe Wh100p");
                __builder2.OpenElement(99, "select");
                __builder2.AddAttribute(100, "id", "Fk_Lr_Wallet_Name");
                __builder2.AddAttribute(101, "class", "TxBxCnAe ReFs CrBrTeCrBrTe");
                __builder2.AddAttribute(102, "style", "height: 35px;");
                __builder2.AddAttribute(103, "required");
                __builder2.AddAttribute(104, "value", BindConverter.FormatValue(Model.Fk_Lr_Wallet_Name));
                // Binds the selected option's value string to Fk_Lr_Wallet_Name.
                __builder2.AddAttribute(105, "onchange", EventCallback.Factory.CreateBinder(this, __value => Model.Fk_Lr_Wallet_Name = __value, Model.Fk_Lr_Wallet_Name));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(106, "option");
                __builder2.AddAttribute(107, "value");
                __builder2.AddContent(108, "Select Wallet");
                __builder2.CloseElement();
                // Same cache lookup as the bank select, keyed by the wallet property name.
                if (_dropdownCache.TryGetValue("Fk_Lr_Wallet_Name", out var walletOptions))
                {
                    foreach (var option in walletOptions)
                    {
                        __builder2.OpenElement(109, "option");
                        __builder2.AddAttribute(110, "value", option.Value);
                        __builder2.AddContent(111, option.Text);
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(112, "\r\n                            ");
                __builder2.AddMarkupContent(113, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">\r\n                                Wallet\r\n                                <span class=\"CrRd\"> *</span></label>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(114, "\r\n                        ");
                __builder2.OpenElement(115, "div");
                __builder2.AddAttribute(116, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(117);
                __builder2.AddComponentParameter(118, "For", (Expression<Func<string>>)(() => Model.Fk_Lr_Wallet_Name));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(119, "\r\n                    ");

                // Wallet payment
                __builder2.OpenElement(120, "div");
                __builder2.AddAttribute(121, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
                __builder2.OpenElement(122, "div");
                __builder2.AddAttribute(123, "class", "PnRe Wh100p");
                __builder2.OpenElement(124, "input");
                __builder2.AddAttribute(125, "id", "WalletPayment");
                __builder2.AddAttribute(126, "type", "text");
                __builder2.AddAttribute(127, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(128, "placeholder", GetDisplayName(typeof(billing), "WalletPayment"));
                __builder2.AddAttribute(129, "autocomplete", "off");
                // Same change binding as the cash field, applied to WalletPayment.
                __builder2.AddAttribute(154, "value", BindConverter.FormatValue(Model.WalletPayment));
                __builder2.AddAttribute(155, "onchange", EventCallback.Factory.CreateBinder(this, __value => Model.WalletPayment = __value, Model.WalletPayment));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(130, "\r\n\r\n                        ");
                __builder2.OpenElement(131, "label");
                __builder2.AddAttribute(132, "class", LabelClass);
                __builder2.AddContent(133, GetDisplayName(typeof(billing), "WalletPayment"));
                __builder2.AddMarkupContent(134, "\r\n                            ");
                __builder2.AddMarkupContent(135, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(136, "\r\n                    ");
                __builder2.OpenElement(137, "div");
                __builder2.AddAttribute(138, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(139);
                __builder2.AddComponentParameter(140, "For", (Expression<Func<decimal?>>)(() => Model.WalletPayment));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();

                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(141, "\r\n            ");
                // Plain submit button: its click submits the surrounding form, which the EditForm
                // turns into validation and then OnValidSubmit.
                __builder2.AddMarkupContent(142, "<div class=\"MnTp7 MnBm7\"><button type=\"submit\" class=\"Bn Br2 CrBrTe CrBdTe80Lt HrTmSeo94\">Add</button></div>");
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(143, "\r\n\r\n\r\n");
            // The success modal is rendered hidden next to the entry modal; PartialPaymentSucess
            // opens it by the id PartialPaymentSucessPpUp, and its close button closes it by that
            // same id.
            __builder.AddMarkupContent(144, "<div id=\"PartialPaymentSucessPpUp\" class=\"ModalCT DyNe\" style=\"z-index:2000000000;\"><span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'PartialPaymentSucessPpUp',});\"> &times;</span>\r\n    \r\n    <div class=\"PgTp100 PgBm20\" id=\"SuccessShowDv\"><div class=\"Wh100p DyFx FxJyCtCr FxAnImCr Pg10\"><i class=\"CT-SmileyThumbUp\" style=\"font-size:4rem;\"></i></div>\r\n        <h2 class=\"Wh100p TtAnCr\">Payment Added Successfully! </h2>\r\n\r\n        <h3 class=\"Wh100p TtAnCr\">The rest is paid on completing the bill. </h3>\r\n\r\n        <h3 class=\"Wh100p TtAnCr\">Hurry Up! To Discover Great Apps By MeltaVia. </h3></div>\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div></div>");
        }

        /// <summary>
        /// Fills _dropdownCache from the dropdown service, at most once per component instance,
        /// once the model carries a CompId.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // GetProperty returns null when the type has no CompId, and ?. then yields null, so a
            // model lacking that property or holding a null CompId skips loading, and the next
            // parameter set tries again.
            if (Model.GetType().GetProperty("CompId")?.GetValue(Model) == null) return;
            // After one full load, later calls return here even when Model has new values, so the
            // first options stay in use.
            if (_dropdownLoaded) return;

            // Matters when an earlier attempt threw mid-loop: _dropdownLoaded stayed false, and
            // clearing drops the partial entries before the retry.
            _dropdownCache.Clear();

            // Every public property is checked, and only those carrying the dropdown attribute get
            // a cache entry under their own name.
            foreach (var prop in Model.GetType().GetProperties())
            {
                var attr = prop.GetCustomAttributes(typeof(PelmeNia.ModelValidation.FormDropdownAttribute), true).FirstOrDefault();
                if (attr != null)
                    _dropdownCache[prop.Name] = await DropdownService.GetDropdownAsync(Model, prop);
            }
            _dropdownLoaded = true;
        }


        /// <summary>
        /// Runs once, after parameters are assigned and before OnParametersSetAsync, so Model
        /// already holds the parent's object and the EditForm finds editContext ready on first
        /// render.
        /// </summary>
        protected override void OnInitialized()
        {
            editContext = new EditContext(Model);
            messageStore = new ValidationMessageStore(editContext);

        }

        /// <summary>
        /// Reached only through OnValidSubmit; posts the model, then switches modals on success or
        /// shows the response text on failure.
        /// </summary>
        private async Task HandlePartialPayment()
        {
            messageStore.Clear();
            // A fresh client is obtained for each submit under the name APIPos, with the two flags
            // passed as they stand.
            var http = await ApiFactory.CreateClient("APIPos", false, true);
            // Model is sent as the JSON request body; exceptions thrown by the request, such as
            // connection failures, propagate out of this handler.
            var response = await http.PostAsJsonAsync("InvRetail/PartialPayment", Model);
            if (response.IsSuccessStatusCode)
            {
               
                // The entry modal is closed before the success modal opens; both use the same
                // z-index value.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "PartialPaymentPpUp" });
                await PartialPaymentSucess();

            }
            else
            {
                // Any non-success status ends here, with the raw response body appended to the
                // fixed message; an empty body leaves the fixed text alone.
                var errorMsg = await response.Content.ReadAsStringAsync();
                await JS.InvokeVoidAsync("PopUpError", "Error", "Failed to add the payment. " + errorMsg, "error");
            }
        }

        /// <summary>
        /// Public, so a holder of a component reference can call it as well; it opens the success
        /// modal and then hides the loader.
        /// </summary>
        public async Task PartialPaymentSucess()
        {
            // The id matches the hidden success markup from BuildRenderTree, OutSideClickToClose
            // is passed as 0, and containerClass supplies the modal's classes.
            var popup = new { id = "PartialPaymentSucessPpUp", OutSideClickToClose = 0, classes = new { containerClass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh40vw Ht60vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" } };
            await JS.InvokeVoidAsync("CT.CePp", popup);
            // Called only on this path; the error branch in HandlePartialPayment never calls
            // HideLoader.
            await JS.InvokeVoidAsync("HideLoader");
        }
    }
}
