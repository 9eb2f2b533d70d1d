/*
 * A Blazor form that renders inputs for any model object by reflecting over its public properties
 * and their attributes, and writes each edit straight back into that object. OnParametersSetAsync
 * builds a fresh EditContext whenever a different Model instance arrives. When the model's CompId
 * value is non-null, it also preloads dropdown options into a cache keyed by property name.
 * BuildRenderTree hands each editable property to RenderInput, which checks attributes first (date
 * range, autocomplete, dropdown) and then the property type, and routes every edit through
 * OnFieldChanged. After render, script calls set up calendars and register autocomplete callbacks,
 * and the JSInvokable methods let that script fetch suggestions and push selections back into the
 * model.
 */
#pragma warning disable CS0229

using CalteMex.Components.Base;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Nav, JS, LayoutState, ApiFactory and comp are not declared in this class and are inherited
    /// from BasePage.
    /// </summary>
    public class DynamicForm : BasePage
    {
        /// <summary>
        /// Null until a non-null Model has been set. EditForm receives this instance, so the form's
        /// validation, the message store below and OnFieldChanged all share one context.
        /// </summary>
        private EditContext? editContext;
        /// <summary>
        /// Holds messages added through AddValidationMessage. It is bound to editContext, so its
        /// messages count in Validate and show in DisplayValidationMessage.
        /// </summary>
        private ValidationMessageStore? messageStore;
        /// <summary>
        /// A reference-equality guard: passing the same object again skips the rebuild, so added
        /// messages and cached options survive parent re-renders.
        /// </summary>
        private object? _previousModel;
        /// <summary>
        /// Set back to false after dropdowns load, so the next OnAfterRenderAsync runs the calendar
        /// script again over the new markup.
        /// </summary>
        private bool _calendarInitialized = false;
        /// <summary>
        /// Created on the first render and handed to script once per autocomplete property, so
        /// script can call GenericAutoCompleteUI and OnAutoCompleteSelected on this instance.
        /// </summary>
        private DotNetObjectReference<DynamicForm>? _dotnetRef;

        /// <summary>
        /// Used only by GenericAutoCompleteUI to fetch suggestion lists for script.
        /// </summary>
        [Inject] public AutocompleteService AutocompleteService { get; set; }

        #region [ Razor Render Tree ]

        /// <summary>
        /// Sequence numbers here are fixed per source position, so every property in the loop
        /// reuses 5 to 14. RenderInput and DisplayValidationMessage are separate fragments with
        /// their own counters, which keeps those numbers from colliding with these.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(0);
            // Passing the component's own context, rather than a Model, keeps messages from
            // messageStore and from the validator in the same context that OnSubmit validates.
            __builder.AddComponentParameter(1, "EditContext", (object?)editContext);
            // The plain OnSubmit callback is used, so this component runs Validate itself and
            // decides whether OnValidSubmit is invoked.
            __builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => (__builder2) => {
                // Hooks data-annotation attributes such as Required into the cascaded context, so
                // field changes and Validate produce their messages.
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(4);
                __builder2.CloseComponent();

                foreach (var prop in EditableProps)
                {
                    // Any property named as an autocomplete attribute's HiddenField is skipped,
                    // because the autocomplete branch of RenderInput already emits a hidden input
                    // with that id.
                    if (GetAutoCompleteHiddenFields().Contains(prop.Name))
                        continue;

                    // FormHidden properties become a bare hidden input whose value is the property
                    // converted with Convert.ToString. Any input event raised on it passes the raw
                    // value to OnFieldChanged.
                    if (prop.GetCustomAttribute<FormHiddenAttribute>() is not null)
                    {
                        __builder2.OpenElement(5, "input");
                        __builder2.AddAttribute(6, "type", "hidden");
                        __builder2.AddAttribute(7, "id", prop.Name);
                        __builder2.AddAttribute(8, "name", prop.Name);
                        __builder2.AddAttribute(9, "value", Convert.ToString(prop.GetValue(Model)));
                        __builder2.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (e) => OnFieldChanged(prop, e.Value)));
                        __builder2.CloseElement();
                    }
                    else//end of isHidden if bock
                    {
                        // Each visible field gets a wrapper holding its input followed by the
                        // messages for that property.
                        __builder2.OpenElement(11, "div");
                        __builder2.AddContent(12, RenderInput(prop));
                        __builder2.AddMarkupContent(13, @"

            ");
                        __builder2.AddContent(14, DisplayValidationMessage(prop));
                        __builder2.CloseElement();
                    }
                }

                // The Save button submits through EditForm, while Cancel is type button so it
                // never triggers validation or submit.
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "DyFx Wh100p Gp5 MnTp20");
                __builder2.AddMarkupContent(17, @"<div><button type=""submit"" class=""Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94""><i class=""CT-AddFile""></i>&nbsp;Save</button></div>

        ");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "FxGw1 DyFx FxJyCtFxEd");
                __builder2.OpenElement(20, "button");
                __builder2.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    // Id is read from comp through dynamic binding at click time. For example,
                    // ClassName Invoice, Id 7 and module Sales give
                    // "/index/Invoice/7?module=Sales".
                    Nav.NavigateTo($"/index/{ClassName}/{((dynamic)comp).Id}?module={LayoutState.ActiveModule}");
                }));
                __builder2.AddAttribute(22, "type", "button");
                __builder2.AddAttribute(23, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
                __builder2.AddMarkupContent(24, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();

        }

        #endregion [ Razor Render Tree ]

        #region [ Parameter Props ]

        /// <summary>
        /// The edited instance. Every input writes into it in place through reflection, so the
        /// caller sees changes before submit.
        /// </summary>
        [Parameter] public object Model { get; set; }
        /// <summary>
        /// Drives which properties are rendered, the end-date lookup and ClassName. Since those
        /// PropertyInfo objects are read against Model, Model has to be an instance of this type or
        /// a subtype.
        /// </summary>
        [Parameter] public Type ModelType { get; set; }
        private string ClassName => ModelType.Name;
        /// <summary>
        /// Receives Model only after Validate has returned true in OnSubmit.
        /// </summary>
        [Parameter] public EventCallback<object> OnValidSubmit { get; set; }
        /// <summary>
        /// Option lists keyed by property name, filled in OnParametersSetAsync and in
        /// RefreshDependentDropdownsAsync. A property without an entry renders only the placeholder
        /// option.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();

        #endregion [ Parameter Props ]

        /// <summary>
        /// Nothing to do here, because the form depends on Model, which is handled in
        /// OnParametersSetAsync.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            return Task.CompletedTask;
        }

        protected override async Task OnParametersSetAsync()
        {
            // A null Model leaves any earlier context in place. The same reference returns early
            // so nothing is rebuilt or refetched.
            if (Model == null || Model == _previousModel)
                return;

            _previousModel = Model;

            editContext = new EditContext(Model);
            messageStore = new ValidationMessageStore(editContext);

            // A change to any field clears only that field's messages from messageStore, then
            // notifies so the displayed messages re-render. The validator's own messages live in
            // its separate store and are unaffected.
            editContext.OnFieldChanged += (sender, args) =>
            {
                messageStore.Clear(args.FieldIdentifier);
                editContext.NotifyValidationStateChanged();
            };

            // Dropdowns load only when the model has a CompId property with a non-null value.
            // Otherwise the method returns before clearing the cache or resetting the calendar
            // flag.
            var compIdProperty = Model.GetType().GetProperty("CompId");
            if (compIdProperty?.GetValue(Model) == null)
                return;

            // Drops options fetched for a previous model so stale lists are not shown.
            _dropdownCache.Clear();

            // Requests run one after another in property order. A dropdown whose dependency is
            // still empty gets an empty list without a request.
            foreach (var prop in Model.GetType().GetProperties())
            {
                if (!HasDropdown(prop)) continue;
                _dropdownCache[prop.Name] = await GetDropdownItemsAsync(prop);
            }

            // Combined with StateHasChanged, this makes the following OnAfterRenderAsync run the
            // calendar script over the re-rendered inputs.
            _calendarInitialized = false;
            StateHasChanged();
        }

        #region [ Required Declarations ]
        /// <summary>
        /// Recomputed on every access from all public properties of ModelType, minus those marked
        /// FormIgnore.
        /// </summary>
        private PropertyInfo[] EditableProps => ModelType.GetProperties()
            .Where(p => p.GetCustomAttribute<FormIgnoreAttribute>() == null).ToArray();

        /// <summary>
        /// The order matters: the value must be in Model before NotifyFieldChanged, so field
        /// validation sees the new value. Dependents are reloaded last, because their URLs read the
        /// changed value.
        /// </summary>
        private void OnFieldChanged(PropertyInfo prop, object? newValue)
        {
            prop.SetValue(Model, newValue);
            var field = new FieldIdentifier(Model, prop.Name);
            editContext.NotifyFieldChanged(field);
            RefreshDependentDropdownsAsync(prop.Name);
        }

        /// <summary>
        /// Every property whose FormDropdown DependsOn contains the changed name gets a new list
        /// and has its value set to null. For example, with CityId depending on StateId, choosing
        /// state 5 refetches cities using 5 and empties CityId. A single StateHasChanged covers all
        /// refreshed lists.
        /// </summary>
        private async Task RefreshDependentDropdownsAsync(string changedPropName)
        {
            bool refreshed = false;

            foreach (var prop in Model.GetType().GetProperties())
            {
                var dep = prop.GetCustomAttribute<FormDropdownAttribute>();
                if (dep?.DependsOn != null && dep.DependsOn.Contains(changedPropName))
                {
                    _dropdownCache[prop.Name] = await GetDropdownItemsAsync(prop);
                    prop.SetValue(Model, null);
                    refreshed = true;
                }
            }

            if (refreshed)
                StateHasChanged();
        }

        /// <summary>
        /// Lets a parent attach a message to a named field, for example after a server rejection.
        /// It replaces any earlier message for that field in this store, does nothing before a
        /// model is set, and blocks submit until that field changes.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (editContext is null || messageStore is null)
                return;

            // Field builds the identifier against the context's Model, which is the same object
            // the render code uses, so the message matches what DisplayValidationMessage looks up.
            var field = editContext.Field(propertyName);
            messageStore.Clear(field);
            messageStore.Add(field, message);
            editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// GetValidationMessages gathers entries from every store on the context, so validator and
        /// AddValidationMessage messages both appear. Each message uses three sequence numbers: the
        /// first message uses 9000 to 9002 and the second uses 9003 to 9005.
        /// </summary>
        private RenderFragment DisplayValidationMessage(PropertyInfo prop) => builder =>
        {
            int seq = 9000;
            var field = new FieldIdentifier(Model, prop.Name);

            foreach (var msg in editContext.GetValidationMessages(field))
            {
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnLt5 CrRd60Lt FtWt500");
                builder.AddContent(seq++, msg);
                builder.CloseElement();
            }
        };

        /// <summary>
        /// Only decides whether labels get an asterisk. Enforcement comes from the validator when a
        /// RequiredAttribute is present.
        /// </summary>
        private bool IsRequired(PropertyInfo prop) => prop.GetCustomAttribute<RequiredAttribute>() != null;

        private bool HasDropdown(PropertyInfo prop) => prop.GetCustomAttribute<FormDropdownAttribute>() != null;
        #endregion [ Required Declarations ]

        #region [ Render Component Functions ]

        /// <summary>
        /// The flag is set before the await, so a render that completes while the script call is
        /// pending does not start a second initialisation.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!_calendarInitialized)
            {
                _calendarInitialized = true;

                await JS.InvokeVoidAsync("CT.ItCr");
            }

            if (firstRender)
            {
                // Registration runs only on the first render, once per property carrying
                // FormAutoComplete, passing the property name that doubles as the input id.
                _dotnetRef = DotNetObjectReference.Create(this);
                foreach (var prop in EditableProps)
                {
                    var autoCompleteAttr = prop.GetCustomAttribute<FormAutoCompleteAttribute>();
                    if (autoCompleteAttr != null)
                    {
                        await JS.InvokeVoidAsync("registerAutocompleteDotNet", prop.Name, _dotnetRef);
                    }
                }
            }
        }

        /// <summary>
        /// The first matching branch wins: date range, autocomplete, dropdown, string, int or
        /// decimal, DateTime, then bool. Any other property type renders no input, only its
        /// messages. The sequence counter is incremented at runtime, so numbers after an optional
        /// asterisk or an option loop shift with the data.
        /// </summary>
        private RenderFragment RenderInput(PropertyInfo prop) => (builder) =>
        {
            int seq = 0;

            var type = prop.PropertyType;
            var value = prop.GetValue(Model);

            var dateRangeAttr = prop.GetCustomAttribute<FormDateRangeAttribute>();
            var autoCompleteAttr = prop.GetCustomAttribute<FormAutoCompleteAttribute>();
            
            // The attributed property is the start date, and EndDateProperty names the end-date
            // property on ModelType. Both inputs sit in one wrapper whose ot attribute is JSON
            // naming the two input ids.
            if (dateRangeAttr is not null)
            {
                // The casts need DateTime or DateTime? properties. A value of any other type
                // throws InvalidCastException.
                var startDate = (DateTime?)prop.GetValue(Model);
                var endProp = ModelType.GetProperty(dateRangeAttr.EndDateProperty!);
                var endDate = (DateTime?)endProp?.GetValue(Model);

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "DyFx FxWp FxDnRw Wh100p AttributeBasedCalendar");
                // Doubled braces are escapes in the interpolated string. For start StartDate and
                // end EndDate, the ids come out as from_StartDate and to_EndDate.
                builder.AddAttribute(seq++, "ot", $"{{ \"rangeInput\" : {{ \"startDateInput\": \"from_{prop.Name}\", \"endDateInput\": \"to_{endProp.Name}\" }}, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : {{ \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }}, \"FixedCalendar\" : {{ \"ScrollDivId\": \"RenderBody\" }} }}");//human readable date

                //Start Date
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "FxWhFl50 PgRt2 MnTp7 DyFx FxDnCn");
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDvn");
                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "id", $"from_{prop.Name}");
                builder.AddAttribute(seq++, "class", "StartInputCalendar TxBxCnAe Br0 ReFs FtSe14");
                builder.AddAttribute(seq++, "type", "text");
                builder.AddAttribute(seq++, "placeholder", $"{prop.Name} From");
                builder.AddAttribute(seq++, "autocomplete", "off");
                // Read-only, so the value changes only through script, which must raise a change
                // event for OnFieldChanged to see it.
                builder.AddAttribute(seq++, "readonly", true);
                // Shown as day, abbreviated month name and four-digit year, and empty when the
                // value is null.
                builder.AddAttribute(seq++, "value", startDate?.ToString("dd-MMM-yyyy") ?? "");
                // DateTime.Parse reads the text with the current culture. A null value falls back
                // to the fixed string, and text it cannot parse throws FormatException.
                builder.AddAttribute(seq++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnFieldChanged(prop, DateTime.Parse(e.Value?.ToString() ?? "1900-01-01"))));
                builder.CloseElement();
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                // A string onclick becomes an inline script handler calling Empty with the input
                // id, not a .NET callback.
                builder.AddAttribute(seq++, "onclick", $"Empty('from_{prop.Name}')");
                builder.OpenElement(seq++, "i");
                builder.AddAttribute(seq++, "class", "CT-DeletePageSolid");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                //End Start Date

                //End Date
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "FxWhFl50 PgRt2 MnTp7 DyFx FxDnCn");
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDvn");
                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "id", $"to_{endProp.Name}");
                builder.AddAttribute(seq++, "class", "EndInputCalendar TxBxCnAe Br0 ReFs FtSe14");
                builder.AddAttribute(seq++, "type", "text");
                builder.AddAttribute(seq++, "placeholder", $"{endProp.Name} To");
                builder.AddAttribute(seq++, "autocomplete", "off");
                builder.AddAttribute(seq++, "readonly", true);
                builder.AddAttribute(seq++, "value", endDate?.ToString("dd-MMM-yyyy") ?? "");
                // Same parsing as the start input, but the result is written to the end-date
                // property.
                builder.AddAttribute(seq++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnFieldChanged(endProp, DateTime.Parse(e.Value?.ToString() ?? "1900-01-01"))));
                builder.CloseElement();
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                builder.AddAttribute(seq++, "onclick", $"Empty('to_{endProp.Name}')");
                builder.OpenElement(seq++, "i");
                builder.AddAttribute(seq++, "class", "CT-DeletePageSolid");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                //End End Date

                builder.CloseElement();//class="DyFx FxWp FxDnRw Wh100p AttributeBasedCalendar"
            }
            else if (autoCompleteAttr is not null)
            {
                // Passed to initAutoComplete on every keystroke. DependsOn becomes a map from each
                // name to itself, and a name listed twice makes ToDictionary throw.
                var optionObject = new
                {
                    MinLength = autoCompleteAttr.MinLength,
                    InputId = prop.Name,
                    UiMethod = autoCompleteAttr.UiMethod,
                    DependsOn = autoCompleteAttr.DependsOn.ToDictionary(d => d, d => d),
                    ShowClear = autoCompleteAttr.ShowClear,
                    ApiName = autoCompleteAttr.ApiName,
                    ApiUrl = autoCompleteAttr.ApiUrl,
                    CallbackFn = autoCompleteAttr.CallbackFn,
                    HiddenField = autoCompleteAttr.HiddenField,
                };

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "AutoCompleteWrapper PnRe");

                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "text");
                builder.AddAttribute(seq++, "id", prop.Name);
                builder.AddAttribute(seq++, "class", "TxBxCnAe CrBrTe AutoCeText");
                builder.AddAttribute(seq++, "autocomplete", "off");
                builder.AddAttribute(seq++, "placeholder", GetDisplayName(prop));
                builder.AddAttribute(seq++, "value", prop.GetValue(Model)?.ToString());
                // Each keystroke first stores the typed text in the model, then asks script to
                // search with the same text.
                builder.AddAttribute(seq++, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (e) =>
                {
                    OnFieldChanged(prop, e.Value);
                    JS.InvokeVoidAsync("initAutoComplete", optionObject, e.Value, "");
                }));
                builder.CloseElement();

                // Carries the current value of the HiddenField property, or no value when
                // HiddenField is empty. That property is skipped in the main loop so this is its
                // only input.
                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "hidden");
                builder.AddAttribute(seq++, "id", autoCompleteAttr.HiddenField);
                builder.AddAttribute(seq++, "value", string.IsNullOrEmpty(autoCompleteAttr.HiddenField) ? null : Model.GetType().GetProperty(autoCompleteAttr.HiddenField)?.GetValue(Model));
                builder.CloseElement();

                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                // Starts at 0 and is never changed by this code. Its data-for names the input it
                // belongs to.
                builder.OpenElement(seq++, "span");
                builder.AddAttribute(seq++, "class", "charcount CrWe MnLt2");
                builder.AddAttribute(seq++, "data-for", prop.Name);
                builder.AddContent(seq++, "0");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();//end of AutoCompleteWrapper

                builder.CloseElement();//end of MnTp14 MnBm5
            }
            else if (HasDropdown(prop))
            {
                // A missing entry occurs when loading was skipped because CompId was null. The
                // select then shows only the placeholder.
                if (!_dropdownCache.TryGetValue(prop.Name, out var items))
                {
                    items = [];
                }

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");//start MnTp14 MnBm5

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PnRe Wh100p");

                builder.OpenElement(seq++, "select");
                builder.AddAttribute(seq++, "class", "TxBxCnAe FtSe14 CrBrTe");
                // Compared as text, so the option whose value string equals the property's string
                // form is selected. Null maps to the placeholder.
                builder.AddAttribute(seq++, "value", value?.ToString() ?? "");
                // The property receives the option's value as a string. Picking the placeholder
                // stores an empty string.
                builder.AddAttribute(seq++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, (e) => OnFieldChanged(prop, e.Value.ToString())));

                builder.OpenElement(seq++, "option");
                builder.AddAttribute(seq++, "value", "");
                builder.AddContent(seq++, "Select Data");
                builder.CloseElement();

                foreach (var item in items)
                {
                    builder.OpenElement(seq++, "option");
                    builder.AddAttribute(seq++, "value", item.Value);
                    builder.AddContent(seq++, item.Text);
                    builder.CloseElement();
                }

                builder.CloseElement();

                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (type == typeof(string))
            {
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");//start MnTp14 MnBm5

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PnRe Wh100p");

                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "text");
                builder.AddAttribute(seq++, "class", "TxBxCnAe FtSe14 CrBrTe");
                builder.AddAttribute(seq++, "placeholder", GetDisplayName(prop));
                builder.AddAttribute(seq++, "autocomplete", "off");
                builder.AddAttribute(seq++, "value", value?.ToString());
                builder.AddAttribute(seq++, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (e) => OnFieldChanged(prop, e.Value)));
                builder.CloseElement();

                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.OpenElement(seq++, "span");
                builder.AddAttribute(seq++, "class", "charcount CrWe MnLt2");
                builder.AddAttribute(seq++, "data-for", prop.Name);
                builder.AddContent(seq++, "0");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if ((type == typeof(int) || type == typeof(decimal) || type == typeof(decimal) || type == typeof(int?) || type == typeof(decimal?) || type == typeof(decimal?)))
            {
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PnRe Wh100p");

                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "number");
                builder.AddAttribute(seq++, "class", "TxBxCnAe FtSe14 CrBrTe");
                builder.AddAttribute(seq++, "placeholder", GetDisplayName(prop));
                builder.AddAttribute(seq++, "autocomplete", "off");
                builder.AddAttribute(seq++, "value", value?.ToString());
                builder.AddAttribute(seq++, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (e) =>
                {
                    var rawValue = e.Value?.ToString();

                    // Empty or whitespace-only text stores null.
                    if (string.IsNullOrWhiteSpace(rawValue))
                    {
                        OnFieldChanged(prop, null);
                        return;
                    }

                    // Text that does not parse, such as "1.5" for an int or a lone "-" while
                    // typing, leaves the model unchanged and sends no notification.
                    if ((type == typeof(int) || type == typeof(int?)))
                    {
                        if (int.TryParse(rawValue, out var intValue))
                            OnFieldChanged(prop, intValue);
                        return;
                    }
                    if ((type == typeof(decimal)) || type == typeof(decimal?))
                    {
                        // decimal.TryParse uses the current culture, so the accepted decimal
                        // separator follows it.
                        if (decimal.TryParse(rawValue, out var decimalValue))
                            OnFieldChanged(prop, decimalValue);
                        return;
                    }
                    if ((type == typeof(decimal)) || type == typeof(decimal?))
                    {
                        OnFieldChanged(prop, decimal.Parse(rawValue));
                    }
                }));
                builder.CloseElement();

                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.OpenElement(seq++, "span");
                builder.AddAttribute(seq++, "class", "charcount CrWe MnLt2");
                builder.AddAttribute(seq++, "data-for", prop.Name);
                builder.AddContent(seq++, "0");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // A single calendar input. Its ot JSON names only a start input whose id is the
                // property name.
                var startDate = (DateTime?)value;

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");//start MnTp14 MnBm5

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv AttributeBasedCalendar");
                builder.AddAttribute(seq++, "ot", "{ \"rangeInput\" : { \"startDateInput\": \"" + prop.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } }");//human readable date

                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "text");
                builder.AddAttribute(seq++, "class", "StartInputCalendar TxBxCnAe FtSe14 Br0 ReFs");
                builder.AddAttribute(seq++, "placeholder", GetDisplayName(prop));
                builder.AddAttribute(seq++, "autocomplete", "off");
                builder.AddAttribute(seq++, "id", prop.Name);

                builder.AddAttribute(seq++, "readonly", "readonly");
                builder.AddAttribute(seq++, "value", startDate?.ToString("dd-MMM-yyyy"));


                // The changed text is parsed with DateTime.Parse in the current culture before
                // being stored.
                builder.AddAttribute(seq++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnFieldChanged(prop, DateTime.Parse(e.Value.ToString()))));
                builder.CloseElement();
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                builder.AddAttribute(seq++, "onclick", $"Empty('{prop.Name}')");
                builder.OpenElement(seq++, "i");
                builder.AddAttribute(seq++, "class", "CT-DeletePageSolid");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (type == typeof(bool) || type == typeof(bool?))
            {
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "MnTp14 MnBm5");//start MnTp14 MnBm5

                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                builder.OpenElement(seq++, "input");
                builder.AddAttribute(seq++, "type", "checkbox");
                builder.AddAttribute(seq++, "class", "Pg15");
                builder.AddAttribute(seq++, "placeholder", GetDisplayName(prop));
                // Blazor omits a boolean attribute whose value is false or null, so a null bool?
                // renders unchecked.
                builder.AddAttribute(seq++, "checked", value);
                // A checkbox change delivers a bool, and Convert.ToBoolean passes it through as
                // true or false.
                builder.AddAttribute(seq++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnFieldChanged(prop, Convert.ToBoolean(e.Value))));
                builder.CloseElement();
                builder.OpenElement(seq++, "label");
                builder.AddAttribute(seq++, "class", "FxGw1 MnTp2");
                builder.AddContent(seq++, GetDisplayName(prop));
                if (IsRequired(prop))
                {
                    builder.OpenElement(seq++, "span");
                    builder.AddAttribute(seq++, "class", "CrRd FtSe12");
                    builder.AddContent(seq++, "*");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        };

        /// <summary>
        /// Dependency values are appended to ApiUrl joined by "/", with nothing inserted before the
        /// first value. For example, "api/cities/" with values 3 and 12 becomes "api/cities/3/12".
        /// If any dependency is null or empty, an empty list comes back without a request.
        /// </summary>
        private async Task<List<(string Value, string Text)>> GetDropdownItemsAsync(PropertyInfo prop)
        {
            var attribute = prop.GetCustomAttribute<FormDropdownAttribute>();
            if (attribute == null)
                return [];

            string url = attribute.ApiUrl;

            // A null DependsOn makes the comparison false, so ApiUrl is used unchanged.
            if (attribute.DependsOn?.Length > 0)
            {
                List<string> dependencyValues = [];
                foreach (var dependent in attribute.DependsOn)
                {
                    var depVal = Model.GetType().GetProperty(dependent)?.GetValue(Model);
                    if (depVal == null || string.IsNullOrEmpty(depVal.ToString()))
                        return [];

                    dependencyValues.Add($"{depVal}");
                }

                if (dependencyValues.Count > 0)
                    url += string.Join("/", dependencyValues);
            }

            var client = await ApiFactory.CreateClient(attribute.ApiName, false, true);

            var response = await client.GetFromJsonAsync<List<DropDownItem>>(url);

            // A null JSON body yields an empty list. Otherwise each item becomes a (Value, Text)
            // pair.
            return response?.Select(x => (x.Value, x.Text)).ToList() ?? [];
        }

        private async Task OnSubmit(EditContext editContext)
        {
            // Validate raises validation on all validators and fails if any store holds a message.
            // That includes messages from AddValidationMessage, which stay until their field
            // changes.
            if (!editContext.Validate())
                return;

            await OnValidSubmit.InvokeAsync(Model);
        }

        #endregion

        #region [ AutoComplete JSInvokables ]

        /// <summary>
        /// Built from every FormAutoComplete attribute with a non-empty HiddenField. The set
        /// removes duplicates when two attributes name the same field.
        /// </summary>
        private HashSet<string> GetAutoCompleteHiddenFields()
        {
            return EditableProps
                .Select(p => p.GetCustomAttribute<FormAutoCompleteAttribute>())
                .Where(a => a != null && !string.IsNullOrEmpty(a.HiddenField))
                .Select(a => a.HiddenField)
                .ToHashSet();
        }

        /// <summary>
        /// Called by script through the registered reference and simply forwards the API name and
        /// URL to AutocompleteService.FetchAsync.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> GenericAutoCompleteUI(string apiName, string apiUrl)
        {
            var TheReturn = await AutocompleteService.FetchAsync(apiName, apiUrl);

            return TheReturn;
        }

        /// <summary>
        /// Carries up to two property name and value pairs chosen in the script suggestion list,
        /// both values as strings.
        /// </summary>
        public record SelectedItemDto(
            string? PropertyName1,
            string? PropertyValue1,
            string? PropertyName2,
            string? PropertyValue2
        );

        /// <summary>
        /// Writes the values into Model by name through reflection. Unknown names are ignored by
        /// the null-conditional, and the target properties have to accept strings. The second pair
        /// is applied only when its name is present, and HideLoader runs last.
        /// </summary>
        [JSInvokable]
        public async Task OnAutoCompleteSelected(SelectedItemDto item)
        {
            Model.GetType().GetProperty(item.PropertyName1)?.SetValue(Model, item.PropertyValue1);
            if (item.PropertyName2 is not null)
                Model.GetType().GetProperty(item.PropertyName2)?.SetValue(Model, item.PropertyValue2);

            await JS.InvokeVoidAsync("HideLoader");
        }
        #endregion [ AutoComplete JSInvokables ]
    }
}
