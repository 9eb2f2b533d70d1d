/*
 * Renders a create-or-edit form for a CsNewCustomerComp record and sends the finished model to the
 * parent through OnSave. OnParametersSetAsync builds a new EditContext when a different Model
 * instance arrives, copies the app list into the model, works out the group checkbox states and
 * fills the dropdown cache from properties marked with FormDropdownAttribute. After the first
 * render, OnAfterRenderAsync registers a DotNetObjectReference with JS under the four address box
 * names and sets IsJsReady; when editing, it also pushes the saved address ids to JS. From then
 * on, key handlers pass each box's text to JS. JS calls back the JSInvokable search and selection
 * methods, which write picks into Model, and the blur handlers use ClearFieldsCascade to wipe
 * address fields whose text no longer matches the last pick. A parent can place a server-side
 * error on a field with AddDuplicateError.
 */
using CalteMex.Components.Base;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Reflection;
namespace CalteMex.Components.AccountPages
{
    public partial class CreateOrEditCustomer : AutoCompleteBase<CsNewCustomerComp>, IDisposable
    {
        #region Parameters

        /// <summary>
        /// The record the form edits. OnParametersSetAsync compares this reference with _lastModel.
        /// Changing fields on the same instance keeps the current EditContext and its messages,
        /// while handing in a new instance starts validation over.
        /// </summary>
        [Parameter]
        public CsNewCustomerComp Model { get; set; } = new();
        /// <summary>
        /// Apps with their modules, shown as checkbox groups. On every parameter set this list is
        /// assigned to Model.AppWithModels and then read back into appModules. The module
        /// checkboxes set IsSelected on the module objects reached that way.
        /// </summary>
        [Parameter]
        public List<CsAppModuleWithApp> AppWithModel { get; set; } = new();
        /// <summary>
        /// Supplies the option list for each Model property that carries FormDropdownAttribute. The
        /// lists are stored in _dropdownCache under the property name.
        /// </summary>
        [Inject]
        private FormDropdownService DropdownService { get; set; } = default!;
        #endregion

        #region Private Fields

        /// <summary>
        /// Built over Model and handed to the EditForm. It stays null until the first
        /// OnParametersSetAsync, and until then AddDuplicateError does nothing.
        /// </summary>
        private EditContext? _editContext;
        /// <summary>
        /// Holds errors added from outside the DataAnnotations rules through AddDuplicateError. It
        /// is tied to _editContext and is replaced together with it.
        /// </summary>
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// The Model instance that _editContext was built for. A different reference here is what
        /// triggers a fresh EditContext and message store.
        /// </summary>
        private CsNewCustomerComp? _lastModel;
        /// <summary>
        /// Makes sure the saved address ids are sent to UpdateAddressField once per component
        /// instance, even if the first-render branch were reached again.
        /// </summary>
        private bool _addressJsInitialized = false;
        /// <summary>
        /// Property name mapped to (value, text) option pairs. It is cleared and refilled on each
        /// parameter set. The TimeZone select reads the "TimeZone" key; when that key is missing,
        /// the select shows only its placeholder option.
        /// </summary>
        private Dictionary<string, List<(string value,string Text)>> _dropdownCache = new();
        /// <summary>
        /// The list the app section loops over. When it is null or empty, the heading and every
        /// checkbox group are left out of the render.
        /// </summary>
        private List<CsAppModuleWithApp> appModules;
        /// <summary>
        /// Maps APPName to whether that app's group checkbox is ticked. Apps with a null or empty
        /// name get no entry, so their group box always shows unticked. Two apps with the same name
        /// share one entry.
        /// </summary>
        private Dictionary<string, bool> appSelectionState = new();
        /// <summary>
        /// Handle given to JS so scripts can call the JSInvokable methods on this instance. It is
        /// created on the first render and released in Dispose.
        /// </summary>
        DotNetObjectReference<CreateOrEditCustomer>? _dotNetRef;

        #endregion
        /// <summary>
        /// Option objects built in OnInitialized and passed on every call to initAutoComplete for
        /// the state, country, city and pin boxes. They are typed object because they hold
        /// anonymous types.
        /// </summary>
        private object? _stateoptions;
        private object? _countryoptions;
        private object? _cityoptions;
        private object? _pinnooptions;
        /// <summary>
        /// Text of the item last picked from each list. On blur, the box's current text is compared
        /// with it; a mismatch means the user edited after picking, and the cascade clears the
        /// entry. ClearFieldsCascade resets these values.
        /// </summary>
        private string? _lastSelectedStateName;
        private string? _lastSelectedCountryName;
        private string? _lastSelectedCityName;
        private string? _lastSelectedPinNo;

        /// <summary>
        /// Payload JS sends when a list item is picked. The extra slots mean different things per
        /// handler. For a state, Id2 and Text2 carry the country. For a city, Id2, Text2 and Text3
        /// carry County, Community and PinNo. For a pin, Id2 and Text2 carry County and Community,
        /// and Text3 carries the city name.
        /// </summary>
        public record SelectedItemDto(string? Id, string? Text, string? Id2, string? Text2, string? Text3);

        #region Lifecycle Methods

        /// <summary>
        /// Builds the whole form. The integer given first to each builder call is a sequence number
        /// the renderer uses to match frames between renders. These numbers must stay unique and in
        /// source order, so adding an element means giving it numbers that keep that order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #region [EditForm]

            // Because the EditForm is given an EditContext rather than a model, it validates
            // against _editContext. That context includes the custom _messageStore.
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.EditForm>(0);
            __builder.AddComponentParameter(1, "EditContext", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Forms.EditContext>(_editContext));
            // Submit runs only after EditContext validation passes. The validation request first
            // clears _messageStore, so an error placed by AddDuplicateError does not stop the next
            // save attempt by itself.
            __builder.AddComponentParameter(2, "OnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Forms.EditContext>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.EditContext>(this, Submit)));
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((EditContext context) => __builder2 =>
            {
                // Checks Model against its data annotation attributes when a field changes and
                // when the form is submitted. Its messages appear in the ValidationMessage
                // elements under each box.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(4);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n    ");
                // The hidden inputs for Id, CreatedBy, CreatedOn and CompGroupId keep those values
                // in the markup next to the visible fields. Their change binders write back to
                // Model only if something raises a change event on them.
                __builder2.OpenElement(6, "input");
                __builder2.AddAttribute(7, "type", "hidden");
                __builder2.AddAttribute(8, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Id));
                __builder2.AddAttribute(9, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Id = __value, Model.Id));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(10, "\r\n    ");
                __builder2.OpenElement(11, "input");
                __builder2.AddAttribute(12, "type", "hidden");
                __builder2.AddAttribute(13, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CreatedBy));
                __builder2.AddAttribute(14, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CreatedBy = __value, Model.CreatedBy));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(15, "\r\n    ");
                __builder2.OpenElement(16, "input");
                __builder2.AddAttribute(17, "type", "hidden");
                __builder2.AddAttribute(18, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CreatedOn));
                __builder2.AddAttribute(19, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CreatedOn = __value, Model.CreatedOn));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(20, "\r\n    ");
                // Unlike the other hidden inputs, CompId is shown one way only. It has no change
                // binder, so nothing put into this element reaches Model.CompId.
                __builder2.OpenElement(21, "input");
                __builder2.AddAttribute(22, "type", "hidden");
                __builder2.AddAttribute(23, "id", "CompId");
                __builder2.AddAttribute(24, "value", Model.CompId);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(25, "\r\n    ");
                __builder2.OpenElement(26, "input");
                __builder2.AddAttribute(27, "type", "hidden");
                __builder2.AddAttribute(28, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CompGroupId));
                __builder2.AddAttribute(29, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CompGroupId = __value, Model.CompGroupId));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(30, "\r\n\r\n    ");
                __builder2.OpenElement(31, "div");
                __builder2.AddAttribute(32, "class", "DyFx FxWp");
                __builder2.OpenElement(33, "div");
                __builder2.AddAttribute(34, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(35, "div");
                __builder2.AddAttribute(36, "class", "PnRe Wh100p");
                // Each text box below follows the same pattern. The value is bound on change, so
                // Model updates when the box loses focus after an edit rather than on every key.
                // Placeholder and floating label both come from GetDisplayName, and a red asterisk
                // marks the box as required.
                __builder2.OpenElement(37, "input");
                __builder2.AddAttribute(38, "id", "Name");
                __builder2.AddAttribute(39, "type", "text");
                __builder2.AddAttribute(40, "class", "TxBxCnAe FtSe14 CrBrTe");
                // The property name is passed as a plain string, which the compiler does not check
                // against CsNewCustomerComp. Renaming the property means updating the matching
                // strings in this block as well.
                __builder2.AddAttribute(41, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "Name"));
                __builder2.AddAttribute(42, "autocomplete", "off");
                __builder2.AddAttribute(43, "required");
                __builder2.AddAttribute(44, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Name));
                __builder2.AddAttribute(45, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Name = __value, Model.Name));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(46, "\r\n\r\n                ");
                __builder2.OpenElement(47, "label");
                __builder2.AddAttribute(48, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(49, GetDisplayName(typeof(CsNewCustomerComp), "Name"));
                __builder2.AddMarkupContent(50, "\r\n                    ");
                __builder2.AddMarkupContent(51, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(52, "\r\n            ");
                __builder2.OpenElement(53, "div");
                __builder2.AddAttribute(54, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                // Shows every message held for Model.Name. That includes DataAnnotations results
                // and anything AddDuplicateError stored under "Name".
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_0(__builder2, 55, 56, () => Model.Name);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n        ");
                __builder2.OpenElement(58, "div");
                __builder2.AddAttribute(59, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(60, "div");
                __builder2.AddAttribute(61, "class", "PnRe Wh100p");
                __builder2.OpenElement(62, "input");
                __builder2.AddAttribute(63, "id", "CompanyName");
                __builder2.AddAttribute(64, "type", "text");
                __builder2.AddAttribute(65, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(66, "placeholder",GetDisplayName(typeof(CsNewCustomerComp), "CompanyName"));
                __builder2.AddAttribute(67, "autocomplete", "off");
                __builder2.AddAttribute(68, "required");
                __builder2.AddAttribute(69, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CompanyName));
                __builder2.AddAttribute(70, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CompanyName = __value, Model.CompanyName));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(71, "\r\n\r\n                ");
                __builder2.OpenElement(72, "label");
                __builder2.AddAttribute(73, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(74, GetDisplayName(typeof(CsNewCustomerComp), "CompanyName"));
                __builder2.AddMarkupContent(75, "\r\n                    ");
                __builder2.AddMarkupContent(76, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(77, "\r\n            ");
                __builder2.OpenElement(78, "div");
                __builder2.AddAttribute(79, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_1(__builder2, 80, 81, () => Model.CompanyName);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(82, "\r\n        ");
                __builder2.OpenElement(83, "div");
                __builder2.AddAttribute(84, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(85, "div");
                __builder2.AddAttribute(86, "class", "PnRe Wh100p");
                __builder2.OpenElement(87, "input");
                __builder2.AddAttribute(88, "id", "CompanyGroupName");
                __builder2.AddAttribute(89, "type", "text");
                __builder2.AddAttribute(90, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(91, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "CompanyGroupName"));
                __builder2.AddAttribute(92, "autocomplete", "off");
                __builder2.AddAttribute(93, "required");
                __builder2.AddAttribute(94, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CompanyGroupName));
                __builder2.AddAttribute(95, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CompanyGroupName = __value, Model.CompanyGroupName));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(96, "\r\n\r\n                ");
                __builder2.OpenElement(97, "label");
                __builder2.AddAttribute(98, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(99, GetDisplayName(typeof(CsNewCustomerComp), "CompanyGroupName"));
                __builder2.AddMarkupContent(100, "\r\n                    ");
                __builder2.AddMarkupContent(101, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(102, "\r\n            ");
                __builder2.OpenElement(103, "div");
                __builder2.AddAttribute(104, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_2(__builder2, 105, 106, () => Model.CompanyGroupName);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(107, "\r\n\r\n        ");
                __builder2.OpenElement(108, "div");
                __builder2.AddAttribute(109, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(110, "div");
                __builder2.AddAttribute(111, "class", "PnRe Wh100p");
                __builder2.OpenElement(112, "input");
                __builder2.AddAttribute(113, "id", "Phone");
                __builder2.AddAttribute(114, "type", "text");
                __builder2.AddAttribute(115, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(116, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "Phone"));
                __builder2.AddAttribute(117, "autocomplete", "off");
                __builder2.AddAttribute(118, "required");
                __builder2.AddAttribute(119, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Phone));
                __builder2.AddAttribute(120, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Phone = __value, Model.Phone));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(121, "\r\n\r\n                ");
                __builder2.OpenElement(122, "label");
                __builder2.AddAttribute(123, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(124, GetDisplayName(typeof(CsNewCustomerComp), "Phone"));
                __builder2.AddMarkupContent(125, "\r\n                    ");
                __builder2.AddMarkupContent(126, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(127, "\r\n            ");
                __builder2.OpenElement(128, "div");
                __builder2.AddAttribute(129, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_3(__builder2, 130, 131, () => Model.Phone);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(132, "\r\n        ");
                __builder2.OpenElement(133, "div");
                __builder2.AddAttribute(134, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(135, "div");
                __builder2.AddAttribute(136, "class", "PnRe Wh100p");
                __builder2.OpenElement(137, "input");
                __builder2.AddAttribute(138, "id", "Email");
                __builder2.AddAttribute(139, "type", "text");
                __builder2.AddAttribute(140, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(141, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "Email"));
                __builder2.AddAttribute(142, "autocomplete", "off");
                __builder2.AddAttribute(143, "required");
                __builder2.AddAttribute(144, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Email));
                __builder2.AddAttribute(145, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Email = __value, Model.Email));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(146, "\r\n\r\n                ");
                __builder2.OpenElement(147, "label");
                __builder2.AddAttribute(148, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(149, GetDisplayName(typeof(CsNewCustomerComp), "Email"));
                __builder2.AddMarkupContent(150, "\r\n                    ");
                __builder2.AddMarkupContent(151, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(152, "\r\n            ");
                __builder2.OpenElement(153, "div");
                __builder2.AddAttribute(154, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_4(__builder2, 155, 156, () => Model.Email);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(157, "\r\n        ");
                __builder2.OpenElement(158, "div");
                __builder2.AddAttribute(159, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(160, "div");
                __builder2.AddAttribute(161, "class", "PnRe Wh100p");
                __builder2.OpenElement(162, "input");
                __builder2.AddAttribute(163, "id", "PasswordHash");
                __builder2.AddAttribute(164, "type", "text");
                __builder2.AddAttribute(165, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(166, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "PasswordHash"));
                __builder2.AddAttribute(167, "autocomplete", "off");
                __builder2.AddAttribute(168, "required");
                __builder2.AddAttribute(169, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.PasswordHash));
                __builder2.AddAttribute(170, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.PasswordHash = __value, Model.PasswordHash));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(171, "\r\n\r\n                ");
                __builder2.OpenElement(172, "label");
                __builder2.AddAttribute(173, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(174, GetDisplayName(typeof(CsNewCustomerComp), "PasswordHash"));
                __builder2.AddMarkupContent(175, "\r\n                    ");
                __builder2.AddMarkupContent(176, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(177, "\r\n            ");
                __builder2.OpenElement(178, "div");
                __builder2.AddAttribute(179, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_5(__builder2, 180, 181, () => Model.PasswordHash);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(182, "\r\n\r\n\r\n        ");
                __builder2.OpenElement(183, "div");
                __builder2.AddAttribute(184, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(185, "div");
                __builder2.AddAttribute(186, "class", "PnRe Wh100p");
                __builder2.OpenElement(187, "input");
                __builder2.AddAttribute(188, "id", "Address");
                __builder2.AddAttribute(189, "type", "text");
                __builder2.AddAttribute(190, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(191, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "Address"));
                __builder2.AddAttribute(192, "autocomplete", "off");
                __builder2.AddAttribute(193, "required");
                __builder2.AddAttribute(194, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Address));
                __builder2.AddAttribute(195, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Address = __value, Model.Address));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(196, "\r\n\r\n                ");
                __builder2.OpenElement(197, "label");
                __builder2.AddAttribute(198, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(199, GetDisplayName(typeof(CsNewCustomerComp), "Address"));
                __builder2.AddMarkupContent(200, "\r\n                    ");
                __builder2.AddMarkupContent(201, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(202, "\r\n            ");
                __builder2.OpenElement(203, "div");
                __builder2.AddAttribute(204, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_6(__builder2, 205, 206, () => Model.Address);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(207, "\r\n\r\n        ");
                __builder2.OpenElement(208, "div");
                __builder2.AddAttribute(209, "class", "FxWhFl33 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(210, "div");
                __builder2.AddAttribute(211, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                // The TimeZone select binds through Value, ValueChanged and ValueExpression. The
                // ValueExpression lets validation messages be attached to Model.TimeZone.
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateInputSelect_7(__builder2, 212, 213, "TimeZone", 214, "TxBxCnAe Br0 ReFs", 215, "height: 35px;", 216, Model.TimeZone, 217, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.TimeZone = __value, Model.TimeZone)), 218, (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.TimeZone), 219, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // The first option has an empty value, so leaving the placeholder selected
                    // sets TimeZone to an empty string rather than to a real zone.
                    __builder3.AddMarkupContent(220, "<option value>Select Time Zone</option>");
                    // Options come only from the cache filled in OnParametersSetAsync. While that
                    // fill is still being awaited, a render may show just the placeholder.
                    if (_dropdownCache.TryGetValue("TimeZone", out var options))
                    {
                        foreach (var option in options)
                        {
                            __builder3.OpenElement(221, "option");
                            __builder3.AddAttribute(222, "value", option.value);
                            __builder3.AddContent(223, option.Text);
                            __builder3.CloseElement();
                        }
                    }
                }));
                __builder2.AddMarkupContent(224, "\r\n\r\n                ");
                // This label is fixed text and does not go through GetDisplayName, so renaming the
                // property's display name does not change it.
                __builder2.AddMarkupContent(225, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">\r\n                    TimeZone\r\n                    <span class=\"CrRd\"> *</span></label>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(226, "\r\n            ");
                __builder2.OpenElement(227, "div");
                __builder2.AddAttribute(228, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_8(__builder2, 229, 230, () => Model.TimeZone);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(231, "\r\n\r\n        ");
                __builder2.OpenElement(232, "div");
                // Website and GST carry no required attribute and no asterisk. Any rule for them
                // must come from data annotations on the model.
                __builder2.AddAttribute(233, "class", "FxWhFl17 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(234, "div");
                __builder2.AddAttribute(235, "class", "PnRe Wh100p");
                __builder2.OpenElement(236, "input");
                __builder2.AddAttribute(237, "id", "Website");
                __builder2.AddAttribute(238, "type", "text");
                __builder2.AddAttribute(239, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(240, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "Website"));
                __builder2.AddAttribute(241, "autocomplete", "off");
                __builder2.AddAttribute(242, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Website));
                __builder2.AddAttribute(243, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Website = __value, Model.Website));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(244, "\r\n\r\n                ");
                __builder2.OpenElement(245, "label");
                __builder2.AddAttribute(246, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(247, GetDisplayName(typeof(CsNewCustomerComp), "Website"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(248, "\r\n            ");
                __builder2.OpenElement(249, "div");
                __builder2.AddAttribute(250, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_9(__builder2, 251, 252, () => Model.Website);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(253, "\r\n\r\n        ");
                __builder2.OpenElement(254, "div");
                __builder2.AddAttribute(255, "class", "FxWhFl16 Pg3 MnTp5 MnBm5");
                __builder2.OpenElement(256, "div");
                __builder2.AddAttribute(257, "class", "PnRe Wh100p");
                __builder2.OpenElement(258, "input");
                __builder2.AddAttribute(259, "id", "GST");
                __builder2.AddAttribute(260, "type", "text");
                __builder2.AddAttribute(261, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(262, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "GST"));
                __builder2.AddAttribute(263, "autocomplete", "off");
                __builder2.AddAttribute(264, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.GST));
                __builder2.AddAttribute(265, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.GST = __value, Model.GST));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(266, "\r\n\r\n                ");
                __builder2.OpenElement(267, "label");
                __builder2.AddAttribute(268, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(269, GetDisplayName(typeof(CsNewCustomerComp), "GST"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(270, "\r\n            ");
                __builder2.OpenElement(271, "div");
                __builder2.AddAttribute(272, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __Blazor.CalteMex.Components.AccountPages.CreateOrEditCustomer.TypeInference.CreateValidationMessage_10(__builder2, 273, 274, () => Model.GST);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(275, "\r\n\r\n        ");
                __builder2.OpenElement(276, "div");
                __builder2.AddAttribute(277, "class", "FxWhFl50 Pg5 MnBm12");
                __builder2.OpenElement(278, "div");
                __builder2.AddAttribute(279, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
                // Both radios share one name, so the browser keeps only one ticked. Each change
                // handler passes a fixed true or false to ToggleAddressMode instead of reading the
                // event value.
                __builder2.OpenElement(280, "input");
                __builder2.AddAttribute(281, "type", "radio");
                __builder2.AddAttribute(282, "name", "CountryWiseSearch");
                __builder2.AddAttribute(283, "value", "true");
                __builder2.AddAttribute(284, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => ToggleAddressMode(true)));
                // CountryWiseSearch can be null. In that case both checked expressions give null,
                // and neither radio shows ticked until the user picks one or editing sets it.
                __builder2.AddAttribute(285, "checked", Model.CountryWiseSearch);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(286, "&nbsp;\r\n                ");
                __builder2.AddMarkupContent(287, "<label class=\"FxGw1 MnTp4\">Country Wise Search</label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(288, "\r\n\r\n        ");
                __builder2.OpenElement(289, "div");
                __builder2.AddAttribute(290, "class", "FxWhFl50 Pg5 MnBm12");
                __builder2.OpenElement(291, "div");
                __builder2.AddAttribute(292, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
                __builder2.OpenElement(293, "input");
                __builder2.AddAttribute(294, "type", "radio");
                __builder2.AddAttribute(295, "name", "CountryWiseSearch");
                __builder2.AddAttribute(296, "value", "false");
                __builder2.AddAttribute(297, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => ToggleAddressMode(false)));
                __builder2.AddAttribute(298, "checked", !Model.CountryWiseSearch);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(299, "&nbsp;\r\n                ");
                __builder2.AddMarkupContent(300, "<label class=\"FxGw1 MnTp4\">State Wise Search</label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(301, "\r\n\r\n        ");
                // County and Community have no visible box. The city and pin selection handlers
                // fill them, and ClearFieldsCascade empties them.
                __builder2.OpenElement(302, "input");
                __builder2.AddAttribute(303, "type", "hidden");
                __builder2.AddAttribute(304, "id", "County");
                __builder2.AddAttribute(305, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.County));
                __builder2.AddAttribute(306, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.County = __value, Model.County));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(307, "\r\n        ");
                __builder2.OpenElement(308, "input");
                __builder2.AddAttribute(309, "type", "hidden");
                __builder2.AddAttribute(310, "id", "Community");
                __builder2.AddAttribute(311, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Community));
                __builder2.AddAttribute(312, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Community = __value, Model.Community));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(313, "\r\n        ");
                __builder2.OpenElement(314, "div");
                __builder2.AddAttribute(315, "class", "FxWhFl50 Pg5");
                __builder2.OpenElement(316, "div");
                __builder2.AddAttribute(317, "class", "PnRe Wh100p");
                // The country box is bound on input, so Model.CountryName already holds the latest
                // text when the keyup handler sends it to JS. The box is rendered disabled, and
                // while that attribute is present the browser sends it no key or blur events.
                __builder2.OpenElement(318, "input");
                __builder2.AddAttribute(319, "type", "text");
                __builder2.AddAttribute(320, "id", "CountryName");
                __builder2.AddAttribute(321, "class", "TxBxCnAe CrBrTe RdOyTtBx");
                __builder2.AddAttribute(322, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "CountryName"));
                __builder2.AddAttribute(323, "autocomplete", "off");
                __builder2.AddAttribute(324, "disabled");
                __builder2.AddAttribute(325, "onkeyup", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, CountryHandleKeyUp));
                __builder2.AddAttribute(326, "onkeydown", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, CountryHandleKeyDown));
                __builder2.AddAttribute(327, "onblur", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, CountryNameAutoCompleteClear));
                __builder2.AddAttribute(328, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CountryName));
                __builder2.AddAttribute(329, "oninput", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CountryName = __value, Model.CountryName));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(330, "\r\n\r\n                ");
                __builder2.OpenElement(331, "input");
                __builder2.AddAttribute(332, "type", "hidden");
                // This element id matches the "CountryId" value named in the query parameters of
                // the state, city and pin option objects.
                __builder2.AddAttribute(333, "id", "CountryId");
                __builder2.AddAttribute(334, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Fk_Ln_Country_Country));
                __builder2.AddAttribute(335, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Fk_Ln_Country_Country = __value, Model.Fk_Ln_Country_Country));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(336, "\r\n\r\n                ");
                __builder2.OpenElement(337, "label");
                __builder2.AddAttribute(338, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(339, GetDisplayName(typeof(CsNewCustomerComp), "CountryName"));
                __builder2.AddMarkupContent(340, "\r\n                    <span class=\"CrRd\"></span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(341, "\r\n            ");
                __builder2.AddMarkupContent(342, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"CountryName\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(343, "\r\n\r\n        ");
                __builder2.OpenElement(344, "div");
                __builder2.AddAttribute(345, "class", "FxWhFl50 Pg5");
                __builder2.OpenElement(346, "div");
                __builder2.AddAttribute(347, "class", "PnRe Wh100p");
                // The state box is the one address box rendered without the disabled attribute.
                // Its keyup handler is the only one that checks IsJsReady before calling JS.
                __builder2.OpenElement(348, "input");
                __builder2.AddAttribute(349, "type", "text");
                __builder2.AddAttribute(350, "id", "StateName");
                __builder2.AddAttribute(351, "class", "TxBxCnAe CrBrTe");
                __builder2.AddAttribute(352, "placeholder",GetDisplayName(typeof(CsNewCustomerComp), "StateName"));
                __builder2.AddAttribute(353, "autocomplete", "off");
                __builder2.AddAttribute(354, "onkeyup", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, StateHandleKeyUp));
                __builder2.AddAttribute(355, "onkeydown", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, StateHandleKeyDown));
                __builder2.AddAttribute(356, "onblur", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, StateNameAutoCompleteClear));
                __builder2.AddAttribute(357, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.StateName));
                __builder2.AddAttribute(358, "oninput", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.StateName = __value, Model.StateName));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(359, "\r\n\r\n                ");
                __builder2.OpenElement(360, "input");
                __builder2.AddAttribute(361, "type", "hidden");
                // Holds the state id. Its element id matches the "StateId" value named in the city
                // and pin option objects.
                __builder2.AddAttribute(362, "id", "StateId");
                __builder2.AddAttribute(363, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Fk_Ln_State_State));
                __builder2.AddAttribute(364, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Fk_Ln_State_State = __value, Model.Fk_Ln_State_State));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(365, "\r\n\r\n                ");
                __builder2.OpenElement(366, "label");
                __builder2.AddAttribute(367, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(368, GetDisplayName(typeof(CsNewCustomerComp), "StateName"));
                __builder2.AddMarkupContent(369, "\r\n                    <span class=\"CrRd\" id=\"SeNeSr\"></span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(370, "\r\n            ");
                __builder2.AddMarkupContent(371, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"StateName\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(372, "\r\n\r\n        ");
                __builder2.OpenElement(373, "div");
                __builder2.AddAttribute(374, "class", "FxWhFl50 Pg5");
                __builder2.OpenElement(375, "div");
                __builder2.AddAttribute(376, "class", "PnRe Wh100p");
                // The city box is rendered disabled, like the country and pin boxes. Its id
                // CityName is one of the four names registered with JS.
                __builder2.OpenElement(377, "input");
                __builder2.AddAttribute(378, "type", "text");
                __builder2.AddAttribute(379, "id", "CityName");
                __builder2.AddAttribute(380, "class", "TxBxCnAe CrBrTe RdOyTtBx");
                __builder2.AddAttribute(381, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "CityName"));
                __builder2.AddAttribute(382, "autocomplete", "off");
                __builder2.AddAttribute(383, "disabled");
                __builder2.AddAttribute(384, "onkeyup", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, CityHandleKeyUp));
                __builder2.AddAttribute(385, "onkeydown", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, CityHandleKeyDown));
                __builder2.AddAttribute(386, "onblur", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, CityNameAutoCompleteClear));
                __builder2.AddAttribute(387, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.CityName));
                __builder2.AddAttribute(388, "oninput", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.CityName = __value, Model.CityName));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(389, "\r\n\r\n                ");
                __builder2.OpenElement(390, "input");
                __builder2.AddAttribute(391, "type", "hidden");
                // Holds the city id. Both the city and pin selection handlers write it, so picking
                // either one sets the same Fk_Ln_City_City.
                __builder2.AddAttribute(392, "id", "CityId");
                __builder2.AddAttribute(393, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Fk_Ln_City_City));
                __builder2.AddAttribute(394, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Fk_Ln_City_City = __value, Model.Fk_Ln_City_City));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(395, "\r\n\r\n                ");
                __builder2.OpenElement(396, "label");
                __builder2.AddAttribute(397, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(398, GetDisplayName(typeof(CsNewCustomerComp), "CityName"));
                __builder2.AddMarkupContent(399, "\r\n                    <span class=\"CrRd\" id=\"CyNeSr\"></span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(400, "\r\n            ");
                __builder2.AddMarkupContent(401, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"CityName\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(402, "\r\n\r\n        ");
                __builder2.OpenElement(403, "div");
                __builder2.AddAttribute(404, "class", "FxWhFl50 Pg5");
                __builder2.OpenElement(405, "div");
                __builder2.AddAttribute(406, "class", "PnRe Wh100p");
                // The pin box is rendered disabled. Its value is set either by typing or as a side
                // effect of picking a city.
                __builder2.OpenElement(407, "input");
                __builder2.AddAttribute(408, "type", "text");
                __builder2.AddAttribute(409, "id", "PinNo");
                __builder2.AddAttribute(410, "class", "TxBxCnAe CrBrTe RdOyTtBx");
                __builder2.AddAttribute(411, "placeholder", GetDisplayName(typeof(CsNewCustomerComp), "PinNo"));
                __builder2.AddAttribute(412, "autocomplete", "off");
                __builder2.AddAttribute(413, "disabled");
                __builder2.AddAttribute(414, "onkeyup", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, PinNoHandleKeyUp));
                __builder2.AddAttribute(415, "onkeydown", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, PinNoHandleKeyDown));
                __builder2.AddAttribute(416, "onblur", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, PinNoAutoCompleteClear));
                __builder2.AddAttribute(417, "value", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.PinNo));
                __builder2.AddAttribute(418, "oninput", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.PinNo = __value, Model.PinNo));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(419, "\r\n                ");
                __builder2.OpenElement(420, "label");
                __builder2.AddAttribute(421, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(422, GetDisplayName(typeof(CsNewCustomerComp), "PinNo"));
                __builder2.AddMarkupContent(423, "\r\n                    <span class=\"CrRd\" id=\"PnNoSr\"></span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(424, "\r\n            ");
                __builder2.AddMarkupContent(425, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"PinNo\"></span></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(426, "\r\n\r\n        \r\n\r\n        ");
                __builder2.OpenElement(427, "div");
                __builder2.AddAttribute(428, "class", "FxWhFl100 Pg5");
                // The app section appears only when there is at least one app. Apps whose Module
                // list is null or empty are skipped entirely, so no group checkbox is drawn for
                // them.
                if (appModules != null && appModules.Any())
                {
                    __builder2.AddMarkupContent(429, "<h3 class=\"Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 CrBdTe\">\r\n                    Add Apps To User\r\n                </h3>");
                    foreach (var app in appModules)
                    {
                        if (app.Module != null && app.Module.Count > 0)
                        {
                            __builder2.OpenElement(430, "div");
                            __builder2.AddAttribute(431, "class", "MnTp10 Pg5 Br1 BrRs5 PgLt10 PgTp5 PgBm5");
                            __builder2.OpenElement(432, "div");
                            __builder2.AddAttribute(433, "class", "FxGw1 MnBm5");
                            __builder2.OpenElement(434, "input");
                            __builder2.AddAttribute(435, "type", "checkbox");
                            // Whether the group box is ticked comes from appSelectionState and not
                            // from the modules directly. ToggleGroup and UpdateGroupState must
                            // keep that map in step with the modules.
                            __builder2.AddAttribute(436, "checked", GetGroupState(app));
                            __builder2.AddAttribute(437, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (e) => ToggleGroup(app, e)));
                            __builder2.AddAttribute(438, "style", "transform:scale(1.3)");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(439, "\r\n\r\n                                ");
                            __builder2.OpenElement(440, "label");
                            __builder2.AddAttribute(441, "style", "font-weight:bold");
                            __builder2.AddContent(442, app.APPName);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(443, "\r\n\r\n                            \r\n                            ");
                            __builder2.OpenElement(444, "div");
                            __builder2.AddAttribute(445, "class", "DyFx FxWp PgLt10");
                            foreach (var module in app.Module)
                            {
                                __builder2.OpenElement(446, "div");
                                __builder2.AddAttribute(447, "class", "FxWhHf33 MnBm5");
                                __builder2.OpenElement(448, "input");
                                __builder2.AddAttribute(449, "type", "checkbox");
                                __builder2.AddAttribute(450, "style", "transform:scale(1.3)");
                                // The module box binds two ways to module.IsSelected. The bind
                                // setter stores the new value and then calls UpdateGroupState. For
                                // example, with three modules all ticked the group box is on;
                                // unticking one makes All return false and turns the group box
                                // off.
                                __builder2.AddAttribute(451, "checked", global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(module.IsSelected));
                                __builder2.AddAttribute(452, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredBindSetter(__value => {module.IsSelected = __value; return global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.InvokeAsynchronousDelegate(() => UpdateGroupState(app)); }, module.IsSelected), module.IsSelected));
                                __builder2.SetUpdatesAttributeName("checked");
                                __builder2.CloseElement();
                                __builder2.AddMarkupContent(453, "\r\n\r\n                                        ");
                                __builder2.OpenElement(454, "label");
                                __builder2.AddContent(455, module.Name);
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                    }
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(456, "\r\n\r\n    ");
                // A plain submit button. Clicking it runs EditForm validation, which then calls
                // Submit only when every rule passes.
                __builder2.AddMarkupContent(457, "<div class=\"DyFx Wh100p Gp5 MnTp20\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div></div>");
            }
            ));
            __builder.CloseComponent();

            #endregion
        }
        /// <summary>
        /// Receives Model once validation passes and IsJsReady is true. This component does nothing
        /// more with the save; any server-side error must come back through AddDuplicateError.
        /// </summary>
        [Parameter]
        public EventCallback<CsNewCustomerComp> OnSave { get; set; }
        /// <summary>
        /// Controls Submit and the state keyup handler. It is set true here once the four JS
        /// registrations finish. A parent that supplies this parameter overwrites that value each
        /// time it passes parameters again.
        /// </summary>
        [Parameter]
        public bool IsJsReady { get; set; }
        /// <summary>
        /// Runs on every parameter set, not only the first. It reassigns the app list, recomputes
        /// group states and reloads every dropdown each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Only a different Model instance gets a new EditContext and message store. Passing
            // the same object again keeps the current field states and messages.
            if (!ReferenceEquals(_lastModel, Model))
            {
                _lastModel = Model;
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            }
            // The parameter list replaces whatever Model.AppWithModels held before, so the
            // checkbox section always reflects the latest AppWithModel.
            Model.AppWithModels = AppWithModel;
            appModules = Model.AppWithModels;



            // Initialize app selection state
            if (appModules != null)
            {
                // A group starts ticked only when every module in it is selected. A null Module
                // list gives false. An empty list gives true, because All holds over no items, but
                // such apps are never drawn.
                foreach (var app in appModules)
                {
                    if (!string.IsNullOrEmpty(app.APPName))
                    {
                        appSelectionState[app.APPName] =
                            app.Module != null &&
                            app.Module.All(r => r.IsSelected);
                    }
                }
            }


            if (Model == null)
                return;

            // The cache is emptied before the reloads. Each property is then awaited in turn, so a
            // render between awaits can show a select with no options yet.
            _dropdownCache.Clear();
            // Reflection visits every public property of the runtime model type. Only properties
            // marked with FormDropdownAttribute cost a service call.
            foreach (var p in Model.GetType().GetProperties())
            {

                var fromDropdownAttr = p.GetCustomAttribute<FormDropdownAttribute>();
                if (fromDropdownAttr != null)
                {
                    // The whole Model and the PropertyInfo are passed, so the service can take
                    // other field values into account when building the list.
                    _dropdownCache[p.Name] = await DropdownService.GetDropdownAsync(Model, p);
                }

            }

            // Asks for a render now that the cache is full, so the selects show their options.
            StateHasChanged();
        }
        /// <summary>
        /// Unnamed apps and apps with no entry in the map report unticked.
        /// </summary>
        private bool GetGroupState(CsAppModuleWithApp app)
        {
            if (!string.IsNullOrEmpty(app.APPName)
                && appSelectionState.TryGetValue(app.APPName, out var state))
            {
                return state;
            }
            return false;
        }


        /// <summary>
        /// Ticking or clearing a group box copies that value to every module in the app. The group
        /// state is stored under APPName only when the name is not empty.
        /// </summary>
        private void ToggleGroup(CsAppModuleWithApp app, ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value;

            if (!string.IsNullOrEmpty(app.APPName))
            {
                appSelectionState[app.APPName] = isChecked;
            }

            if (app.Module != null)
            {
                foreach (var r in app.Module)
                {
                    r.IsSelected = isChecked;
                }
            }
        }
        /// <summary>
        /// Recomputes one group's tick from its modules after a single module changes. It does
        /// nothing for unnamed apps or apps with no module list.
        /// </summary>
        private void UpdateGroupState(CsAppModuleWithApp app)
        {
            if (string.IsNullOrEmpty(app.APPName) || app.Module == null)
                return;

            appSelectionState[app.APPName] =
                app.Module.All(r => r.IsSelected);
        }

        /// <summary>
        /// Lets a parent show an error the client rules cannot detect. Any earlier custom message
        /// is dropped first, so only one such error is shown at a time. The field name must match a
        /// Model property for its ValidationMessage to show it; for example, "Email" puts the text
        /// under the Email box.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext is null || _messageStore is null)
                return;

            // Clear old custom errors
            _messageStore.Clear();

            // Add error manually
            var fieldIdentifier = _editContext.Field(fieldName);
            // The message stays until the next validation request clears the store.
            _messageStore.Add(fieldIdentifier, message);

            // Tell EditContext validation has changed
            _editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// When JS is not yet ready, a valid submit finishes without calling OnSave and without any
        /// message.
        /// </summary>
        private Task Submit() => IsJsReady
            ? OnSave.InvokeAsync(Model!)
            : Task.CompletedTask;


        /// <summary>
        /// All JS setup happens after the first render, because the input elements must exist in
        /// the page before scripts can attach to them.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Later renders skip this method entirely, so registrations and the address push
            // happen once per instance.
            if (!firstRender)
                return;


            _dotNetRef = DotNetObjectReference.Create(this);

           
            // The four registrations are awaited one after another under the input ids. If one
            // throws, the later ones are skipped and IsJsReady stays false.
            await JS.InvokeVoidAsync("registerAutocompleteDotNet", "StateName", _dotNetRef);
            await JS.InvokeVoidAsync("registerAutocompleteDotNet", "CountryName", _dotNetRef);
            await JS.InvokeVoidAsync("registerAutocompleteDotNet", "CityName", _dotNetRef);
            await JS.InvokeVoidAsync("registerAutocompleteDotNet", "PinNo", _dotNetRef);

            // This does not trigger a render by itself. It only unlocks Submit and the state keyup
            // handler for later events.
            IsJsReady = true;

            // Runs only when editing an existing record, meaning Id is not null, and only once.
            // New records start with empty address boxes.
            if (!_addressJsInitialized && Model != null && Model.Id != null)
            {
                _addressJsInitialized = true;
                // A null mode becomes false before it is sent. Because the nullable value's
                // ToString gives "True" or "False", UpdateAddressField receives capitalised text,
                // while ToggleAddressMode sends lowercase.
                Model.CountryWiseSearch = Model.CountryWiseSearch ?? false;
                await JS.InvokeVoidAsync(
                    "UpdateAddressField",
                    Model.Fk_Ln_Country_Country,
                    Model.Fk_Ln_State_State,
                    Model.Fk_Ln_City_City,
                    Model.CountryWiseSearch.ToString()
                );
            }
        }
        /// <summary>
        /// Stores the chosen search mode on Model and sends "true" or "false" to JS.
        /// ClearFieldsCascade reads the same flag when a state entry is cleared.
        /// </summary>
        private async Task ToggleAddressMode(bool countryWise)
        {
            Model.CountryWiseSearch = countryWise;
            await JS.InvokeVoidAsync("AddressAutoCompleteSearchBy", countryWise.ToString().ToLower());
        }
        /// <summary>
        /// Runs before the first OnParametersSetAsync, so the option objects exist before any key
        /// handler can fire. Each AutoNameField matches an input id, and each AutoCallbackName
        /// matches one of the JSInvokable search methods below.
        /// </summary>
        protected override void OnInitialized()
        {

            _stateoptions = new { PopUI = 2, AutoNameField = "StateName", AutoCallbackName = "SearchStateNameUI", AutoQueryParams = new { CountryId = "CountryId" }, AutoNoCache = false, ApiName = "APIComp", ApiUrl = "GState/GetState", JsFunctionName = "StateAutoCompleteSearch" };
            _countryoptions = new { PopUI = 2, AutoNameField = "CountryName", AutoCallbackName = "SearchCountryNameUI", AutoQueryParams = (object?)null, AutoNoCache = false, ApiName = "APIComp", ApiUrl = "GCountry/GetCountry", JsFunctionName = "CountryAutoCompleteSearch" };
            _cityoptions = new { PopUI = 2, AutoNameField = "CityName", AutoCallbackName = "SearchCityNameUI", AutoQueryParams = new { StateId = "StateId", CountryId = "CountryId" }, AutoNoCache = false, ApiName = "APIComp", ApiUrl = "GCity/GetCity", JsFunctionName = "CityAutoCompleteSearch" };
            _pinnooptions = new { PopUI = 5, AutoNameField = "PinNo", AutoCallbackName = "SearchPinNoUI", AutoQueryParams = new { StateId = "StateId", CountryId = "CountryId" }, AutoNoCache = false, ApiName = "APIComp", ApiUrl = "GCity/GetPinNo", JsFunctionName = "PinNoAutoCompleteSearch" };

        }
        #endregion Lifecycle Methods


        #region Events
        /// <summary>
        /// Sends the option object, the current state text and the key name to initAutoComplete.
        /// Before the JS registrations finish, it does nothing.
        /// </summary>
        private async Task StateHandleKeyUp(KeyboardEventArgs e)
        {
            if (!IsJsReady) return;

            await JS.InvokeVoidAsync("initAutoComplete", _stateoptions, Model.StateName, e.Key);
        }
        /// <summary>
        /// Tab is handled on key down because the browser sends the Tab key-up to the element that
        /// receives focus next. Handling it here lets this box's autocomplete act on Tab before
        /// focus leaves.
        /// </summary>
        private async Task StateHandleKeyDown(KeyboardEventArgs e)
        {

            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _stateoptions, Model.StateName, "Tab");
            }
        }

        /// <summary>
        /// Same as the state handler but for the country box, and without the IsJsReady check.
        /// </summary>
        private async Task CountryHandleKeyUp(KeyboardEventArgs e)
        {

            await JS.InvokeVoidAsync("initAutoComplete", _countryoptions, Model.CountryName, e.Key);

        }
        /// <summary>
        /// Catches Tab before focus moves, as the state key-down handler does.
        /// </summary>
        private async Task CountryHandleKeyDown(KeyboardEventArgs e)
        {

            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _countryoptions, Model.CountryName, "Tab");
            }
        }
        /// <summary>
        /// Sends the city option object, whose query parameters name both StateId and CountryId,
        /// together with the current city text.
        /// </summary>
        private async Task CityHandleKeyUp(KeyboardEventArgs e)
        {

            await JS.InvokeVoidAsync("initAutoComplete", _cityoptions, Model.CityName, e.Key);

        }
        /// <summary>
        /// Catches Tab before focus moves to the next element.
        /// </summary>
        private async Task CityHandleKeyDown(KeyboardEventArgs e)
        {

            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _cityoptions, Model.CityName, "Tab");
            }
        }

        /// <summary>
        /// Uses the pin option object, which points at GCity/GetPinNo and names the same StateId
        /// and CountryId parameters as the city search.
        /// </summary>
        private async Task PinNoHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _pinnooptions, Model.PinNo, e.Key);

        }
        /// <summary>
        /// Catches Tab before focus moves to the next element.
        /// </summary>
        private async Task PinNoHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _pinnooptions, Model.PinNo, "Tab");
            }
        }

                
        #endregion Events


        #region Autocomplete
        /// <summary>
        /// Used by the JSInvokable search and lookup methods below. Each one forwards its arguments
        /// unchanged.
        /// </summary>
        [Inject] public AutocompleteService AutocompleteService { get; set; } = default!;
        /// <summary>
        /// Called by JS through _dotNetRef with an API name and URL. It returns the service's list
        /// as it is; a null result is passed back to JS unchanged.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>?> SearchStateNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchStateAsync(apiname, apiurl);
        }
        /// <summary>
        /// The country search uses the general FetchSearchDataAsync, while state, city and pin each
        /// have their own service method.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>?> SearchCountryNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }
        /// <summary>
        /// Forwards a city search to FetchCityAsync and returns its list to JS.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>?> SearchCityNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchCityAsync(apiname, apiurl);
        }
        /// <summary>
        /// Forwards a pin search to FetchPinNoAsync and returns its list to JS.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>?> SearchPinNoUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchPinNoAsync(apiname, apiurl);
        }

        /// <summary>
        /// Called by JS when a state is picked. It awaits CheckAutoCompleteStateCity before writing
        /// the model, then stores the state and also the country carried in Text2 and Id2.
        /// Recording the state text makes the next blur see a match and keep the pick.
        /// </summary>
        [JSInvokable("OnStateSelected")]
        public async Task OnStateSelected(SelectedItemDto item)
        {
            await JS.InvokeVoidAsync("CheckAutoCompleteStateCity");
            Model.Fk_Ln_State_State = item.Id;
            Model.StateName = item.Text;
            Model.CountryName = item.Text2;
            Model.Fk_Ln_Country_Country = item.Id2;
            _lastSelectedStateName = item.Text;
            // A call from JS draws nothing by itself; the blur may have cleared the box already.
            StateHasChanged();
            await JS.InvokeVoidAsync("HideLoader");
        }


        /// <summary>
        /// Called by JS when a country is picked. It stores the name and id and records the name,
        /// so a blur right after the pick leaves it in place.
        /// </summary>
        [JSInvokable("OnCountrySelected")]
        public async Task OnCountrySelected(SelectedItemDto item)
        {
            await JS.InvokeVoidAsync("CheckAutoCompleteCountryStateCity");
            Model.CountryName = item.Text;
            Model.Fk_Ln_Country_Country = item.Id;
            _lastSelectedCountryName = item.Text;
            StateHasChanged();
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// A city pick also fills County, Community and PinNo from the extra slots. Only the city
        /// text is recorded as last picked; _lastSelectedPinNo is not updated.
        /// </summary>
        [JSInvokable("OnCitySelected")]
        public async Task OnCitySelected(SelectedItemDto item)
        {
            await JS.InvokeVoidAsync("CheckAutoCompleteCity");
            Model.Fk_Ln_City_City = item.Id;
            Model.CityName = item.Text;
            Model.County = item.Id2;
            Model.Community = item.Text2;
            Model.PinNo = item.Text3;
            _lastSelectedCityName = item.Text;
            StateHasChanged();
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Unlike the other selection handlers, this one makes no Check call first. It fills the
        /// city id, name, County and Community from the chosen pin, and records only the pin text.
        /// </summary>
        [JSInvokable("OnPinNoSelected")]
        public async Task OnPinNoSelected(SelectedItemDto item)
        {

            Model.Fk_Ln_City_City = item.Id;
            Model.PinNo = item.Text;
            Model.County = item.Id2;
            Model.Community = item.Text2;
            Model.CityName = item.Text3;
            _lastSelectedPinNo = item.Text;
            StateHasChanged();
            await JS.InvokeVoidAsync("HideLoader");
        }
        /* Auto Fill Based on Country OR State */
        [JSInvokable]
        public async Task<Response> CheckCountryStateCity(string? countryId)
        {
            return await AutocompleteService.GetCountryStateCity(countryId);
        }

        /// <summary>
        /// Called by JS with a state id and returns the service's Response for that id.
        /// </summary>
        [JSInvokable]
        public async Task<Response> CheckStateCity(string? stateId)
        {
            return await AutocompleteService.GetStateCity(stateId);
        }
        #endregion Autocomplete

        #region Other Methods
        /// <summary>
        /// Runs on blur without being awaited. The renderer draws after the synchronous part, so
        /// the field clearing done before the first await shows at once. Taken together, the two
        /// checks below clear whenever the text differs from the last pick, whatever the id. For
        /// example, after picking "Spain", editing to "Spai" clears the entry, while leaving
        /// "Spain" untouched keeps it.
        /// </summary>
        async void CountryNameAutoCompleteClear()
        {

            // An empty or whitespace box always clears the country, its last-pick record and every
            // city-level field, then tells JS.
            if (string.IsNullOrWhiteSpace(Model.CountryName))
            {
                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
                return;
            }


            if (Model.Fk_Ln_Country_Country != null &&
                !string.Equals(Model.CountryName, _lastSelectedCountryName))
            {
                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
            }

            if (Model.Fk_Ln_Country_Country == null &&
            !string.Equals(Model.CountryName, _lastSelectedCountryName))
            {

                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
            }

        }

        /// <summary>
        /// Same rule for the state box. Here the cascade may also clear the country, depending on
        /// the search mode.
        /// </summary>
        async void StateNameAutoCompleteClear()
        {

            // An empty box clears state, city-level fields and possibly the country, then tells
            // JS.
            if (string.IsNullOrWhiteSpace(Model.StateName))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
                return;
            }

            if (Model.Fk_Ln_State_State != null &&
                !string.Equals(Model.StateName, _lastSelectedStateName))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
            }

            if (Model.Fk_Ln_State_State == null &&
            !string.Equals(Model.StateName, _lastSelectedStateName))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
            }
        }

        /// <summary>
        /// Same comparison for the city box, but no JS call is made after clearing.
        /// </summary>
        async void CityNameAutoCompleteClear()
        {
            // An empty city box clears the city id, County, Community and PinNo along with the
            // city text.
            if (string.IsNullOrWhiteSpace(Model.CityName))
            {
                ClearFieldsCascade("City");
                return;
            }
            if (Model.Fk_Ln_City_City != null &&
                !string.Equals(Model.CityName, _lastSelectedCityName))
            {
                ClearFieldsCascade("City");
            }

            if (Model.Fk_Ln_City_City == null &&
            !string.Equals(Model.CityName, _lastSelectedCityName))
            {
                ClearFieldsCascade("City");
            }
        }

        /// <summary>
        /// Runs synchronously, so all clearing is visible in the render that follows the blur. The
        /// text is compared with the last picked pin.
        /// </summary>
        void PinNoAutoCompleteClear()
        {

            // An empty pin box clears the city-level fields, because the pin and city share one
            // cascade tail.
            if (string.IsNullOrWhiteSpace(Model.PinNo))
            {
                ClearFieldsCascade("PinNo");
                return;
            }
            if (Model.Fk_Ln_City_City != null &&
                !string.Equals(Model.PinNo, _lastSelectedPinNo))
            {
                ClearFieldsCascade("PinNo");
            }

            if (Model.Fk_Ln_City_City == null &&
            !string.Equals(Model.PinNo, _lastSelectedPinNo))
            {
                ClearFieldsCascade("PinNo");
            }
        }


       

        /// <summary>
        /// Clears the model fields that belong to the given level, then always runs the shared tail
        /// that empties the city-level fields. An unknown type string skips the switch but still
        /// runs the tail.
        /// </summary>
        private void ClearFieldsCascade(string type)
        {
            switch (type)
            {
                // Clears the country and every last-pick record. StateName and the state id are
                // left as they are.
                case "Country":
                    Model.CountryName = null;
                    Model.Fk_Ln_Country_Country = null;
                    _lastSelectedCountryName = null;


                    _lastSelectedStateName = null;
                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;
                    break;

                // Clears the state and the city and pin pick records. The country stays unless the
                // mode is exactly false.
                case "State":
                    Model.StateName = null;
                    Model.Fk_Ln_State_State = null;
                    _lastSelectedStateName = null;


                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;

                    // Only false triggers this, not null. For example, with CountryWiseSearch
                    // false, clearing the state also empties the country that OnStateSelected had
                    // filled. With true or null, the country is kept.
                    if (Model.CountryWiseSearch == false)
                    {
                        Model.CountryName = null;
                        Model.Fk_Ln_Country_Country = null;
                    }

                    break;

                // City and PinNo reset only their pick records here. The text and id fields are
                // emptied by the shared tail below.
                case "City":
                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;
                    break;

                case "PinNo":
                    _lastSelectedPinNo = null;
                    _lastSelectedCityName = null;
                    break;
            }


            // Every case ends here. Any address clear removes the city, its id, County, Community
            // and PinNo, so a later pick must fill them again.
            Model.CityName = null;
            Model.Fk_Ln_City_City = null;
            Model.County = null;
            Model.Community = null;
            Model.PinNo = null;
        }

        /// <summary>
        /// Releases the reference that was handed to JS in the four registrations. The class
        /// re-declares IDisposable, so the renderer calls this one, which also runs the base's.
        /// </summary>
        public new void Dispose()
        {
            // The reference exists only after the first render, so it may still be null when
            // disposal happens early.
            _dotNetRef?.Dispose();
            base.Dispose();
        }
        #endregion
    }
}
