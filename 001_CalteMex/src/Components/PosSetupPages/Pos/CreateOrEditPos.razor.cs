using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Reflection;

namespace CalteMex.Components.PosSetupPages.Pos
{
    public partial class CreateOrEditPos : AutoCompleteBase<CalteMex.Models.ViewPos.pos>
    {
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        private pos? _lastModel;
        private pos? _dropdownModel;
        [Parameter] public EventCallback<pos> OnSave { get; set; } // Data returned to Manage page
        [Inject] private FormDropdownService DropdownService { get; set; } = default!;
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();
        [Parameter] public pos Model { get; set; } = new pos();
        [Parameter] public bool IsJsReady { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Only re-init EditContext if the Model object changed
            if (_lastModel != Model)
            {
                _lastModel = Model;
                // A new EditContext is made only when the Model reference changes. Editing fields
                // on the same instance keeps the existing context and its validation messages.
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
                AttachModel(Model);
                _lastSelectedCountryName = Model.CountryName;
                _lastSelectedStateName = Model.StateName;
                _lastSelectedCityName = Model.CityName;
                _lastSelectedPinNo = Model.PinNo;
            }

            // ✅ Check if Model is "empty" — skip unnecessary server calls
            var compIdProp = Model.GetType().GetProperty("CompId");
            // CompId is read by reflection, and a null value means the parent has not sent real
            // data yet. Returning here leaves the EditContext built but loads no dropdowns, so no
            // server calls are made for a blank model.
            if (compIdProp == null || compIdProp.GetValue(Model) == null)
            {
                return; // wait until parent sends actual data
            }

            // Options are loaded once per model; a refused save re-renders with the same model, and
            // reloading then would blank the chosen type and sub-type.
            if (_dropdownModel == Model)
                return;
            _dropdownModel = Model;

            // Clear cache so each model gets fresh dropdown values
            _dropdownCache.Clear();
            // The sub-type list depends on the chosen type, so the generic loop below skips it. It
            // is loaded separately, and only when a type is set.
            var dependentProps = new HashSet<string> { "Fk_GlPosTypeSub_Name" };

            foreach (var prop in Model.GetType().GetProperties())
            {
                var attr = prop.GetCustomAttribute<FormDropdownAttribute>();
                if (attr != null && !dependentProps.Contains(prop.Name))
                {
                    // This makes one awaited service call per [FormDropdown] property, in
                    // sequence, so load time grows with the number of dropdowns.
                    _dropdownCache[prop.Name] = await DropdownService.GetDropdownAsync(Model, prop);
                }
            }

            // On edit, an existing type must have its sub-type options loaded. Without them the
            // stored sub-type would have no matching option to show.
            if (!string.IsNullOrEmpty(Model.Fk_GlPosType_Name))
            {
                var fkGlPosTypeNameProp = typeof(pos).GetProperty("Fk_GlPosTypeSub_Name");
                _dropdownCache["Fk_GlPosTypeSub_Name"] = await DropdownService.GetDropdownAsync(Model, fkGlPosTypeNameProp!);
            }
        }

        private async Task OnPosTypeChanged(ChangeEventArgs e)
        {
            Model.Fk_GlPosType_Name = e.Value?.ToString();
            // Clearing the sub-type value and its cached options stops a sub-type from the
            // previous type staying selected under the new one.
            Model.Fk_GlPosTypeSub_Name = null;
            _dropdownCache.Remove("Fk_GlPosTypeSub_Name");

            // Choosing the empty "Select Pos Type" option leaves the sub-type list absent, so its
            // dropdown shows only its placeholder.
            if (!string.IsNullOrEmpty(Model.Fk_GlPosType_Name))
            {
                var fkGlPosTypeNameProp = typeof(pos).GetProperty("Fk_GlPosTypeSub_Name");
                _dropdownCache["Fk_GlPosTypeSub_Name"] = await DropdownService.GetDropdownAsync(Model, fkGlPosTypeNameProp!);
            }

            // This re-renders so the newly fetched sub-type options appear in the second select.
            StateHasChanged();
        }
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext is null || _messageStore is null)
                return;

            // Field() ties the message to a property of Model by name. It only shows where a
            // ValidationMessage is bound to that same property.
            var fieldIdentifier = _editContext.Field(propertyName);

            // ✅ remove old messages for this field so we don’t duplicate
            _messageStore.Clear(fieldIdentifier);

            // ✅ add new one
            _messageStore.Add(fieldIdentifier, message);

            // ✅ trigger validation summary update
            _editContext.NotifyValidationStateChanged();
        }
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext is null || _messageStore is null)
                return;

            // This clears messages for every field, unlike AddValidationMessage, which clears only
            // the named one. The duplicate error is then the only message left on the form.
            _messageStore.Clear();
            var fieldIdentifier = _editContext.Field(fieldName);
            _messageStore.Add(fieldIdentifier, message);
            _editContext.NotifyValidationStateChanged();
        }
        /// <summary>
        /// Saving belongs to the parent. This method only hands back the same Model instance the
        /// parent passed in.
        /// </summary>
        async Task Submit()
        {
            // Pass back the updated Model
            await OnSave.InvokeAsync(Model);
        }
        #region Autocomplete initialization
        private DotNetObjectReference<CreateOrEditPos>? _dotNetRef;
        private bool _addressJsInitialized = false;

        // Cached options for autocomplete initialization
        private object? _stateoptions;
        private object? _countryoptions;
        private object? _cityoptions;
        private object? _pinnooptions;

        // Track last selected autocomplete values to detect manual text edits
        private string? _lastSelectedStateName;
        private string? _lastSelectedCountryName;
        private string? _lastSelectedCityName;
        private string? _lastSelectedPinNo;
        protected override void OnInitialized()
        {
            // These anonymous objects are serialized to JS, so their property names are the
            // contract with initAutoComplete. Values such as "CountryId" and "StateId" match the
            // id attributes of the hidden inputs in the markup.
            _stateoptions = new
            {
                value = "StateName",
                apiName = "SearchStateNameUI",
                apiParams = new { countryId = "CountryId" },
                isStateCity = false,
                intervalCount = 2,
                autocomplete_Id = "APIComp",
                autocomplete_Route = "GState/GetState",
                autocomplete_Type = "StateAutoCompleteSearch"
            };
            // Country search has no parent filter, so apiParams is explicitly null.
            _countryoptions = new
            {
                value = "CountryName",
                apiName = "SearchCountryNameUI",
                apiParams = (object?)null,
                isStateCity = false,
                intervalCount = 2,
                autocomplete_Id = "APIComp",
                autocomplete_Route = "GCountry/GetCountry",
                autocomplete_Type = "CountryAutoCompleteSearch"
            };
            _cityoptions = new
            {
                value = "CityName",
                apiName = "SearchCityNameUI",
                apiParams = new { stateId = "StateId", countryId = "CountryId" },
                isStateCity = false,
                intervalCount = 2,
                autocomplete_Id = "APIComp",
                autocomplete_Route = "GCity/GetCity",
                autocomplete_Type = "CityAutoCompleteSearch"
            };
            _pinnooptions = new
            {
                value = "PinNo",
                apiName = "SearchPinNoUI",
                apiParams = new { stateId = "StateId", countryId = "CountryId" },
                isStateCity = false,
                intervalCount = 5,
                autocomplete_Id = "APIComp",
                autocomplete_Route = "GCity/GetPinNo",
                autocomplete_Type = "PinNoAutoCompleteSearch"
            };
        }
        private async Task StateHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete",
                _stateoptions,
                Model.StateName,
                e.Key
            );
        }
        private async Task StateHandleKeyDown(KeyboardEventArgs e)
        {
            // Tab is handled on keydown because it moves focus away. A keyup for Tab would fire on
            // the next element, not this input.
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete",
                    _stateoptions,
                    Model.StateName,
                    "Tab"
                );
            }
        }
        private async Task CountryHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete",
                _countryoptions,
                Model.CountryName,
                e.Key
            );
        }
        private async Task CountryHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete",
                    _countryoptions,
                    Model.CountryName,
                    "Tab"
                );
            }
        }
        private async Task CityHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete",
                _cityoptions,
                Model.CityName,
                e.Key
            );
        }
        private async Task CityHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete",
                    _cityoptions,
                    Model.CityName,
                    "Tab"
                );
            }
        }
        private async Task PinNoHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete",
                _pinnooptions,
                Model.PinNo,
                e.Key
            );
        }
        private async Task PinNoHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete",
                    _pinnooptions,
                    Model.PinNo,
                    "Tab"
                );
            }
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Create DotNet reference for C# callbacks from JS
                _dotNetRef = DotNetObjectReference.Create(this);
                // The first argument must equal the input's id attribute ("StateName",
                // "CountryName", and so on). All four inputs share one .NET reference to this
                // component.
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "StateName", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "CountryName", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "CityName", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "PinNo", _dotNetRef);
            }

            // Initialize AddressAutoCompleteSearchBy state for existing records (once, when Id is known)
            if (!_addressJsInitialized && Model != null && Model.Id != null)
            {
                // The flag is set before the await, so a render that happens during the JS call
                // cannot start a second initialization.
                _addressJsInitialized = true;
                await JS.InvokeVoidAsync("UpdateAddressField",
                            Model.Fk_Ln_Country_Country,
                            Model.Fk_Ln_State_State,
                            Model.Fk_Ln_City_City,
                            Model.CountryWiseSearch.ToString());
            }
        }
        private async Task ToggleAddressMode(bool countryWise)
        {
            Model.CountryWiseSearch = countryWise;
            // Call JS to update AddressAutoCompleteSearchBy
            await JS.InvokeVoidAsync("AddressAutoCompleteSearchBy", countryWise.ToString().ToLower());
        }
        #endregion
        #region Call C# method from JS
        [Inject] public AutocompleteService AutocompleteService { get; set; }

        [JSInvokable]
        public async Task<List<object>> SearchStateNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchStateAsync(apiname, apiurl);
        }

        [JSInvokable]
        public async Task<List<object>> SearchCountryNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }
        [JSInvokable]
        public async Task<List<object>> SearchCityNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchCityAsync(apiname, apiurl);
        }
        [JSInvokable]
        public async Task<List<object>> SearchPinNoUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchPinNoAsync(apiname, apiurl);
        }
        [JSInvokable]
        public async Task OnStateSelected(SelectedItemDto item)
        {
            // The JS check runs before the model is updated, so it sees the field state as it was
            // before this selection.
            await JS.InvokeVoidAsync("CheckAutoCompleteStateCity");
            Model.Fk_Ln_State_State = item.Id;
            Model.StateName = item.Text;
            // A state result also carries its country in Text2 and Id2. Picking a state therefore
            // fills the country too, which state-wise search relies on.
            Model.CountryName = item.Text2;
            Model.Fk_Ln_Country_Country = item.Id2;

            // Recording the selected text lets the blur handler tell a real selection from later
            // hand edits.
            _lastSelectedStateName = item.Text;
            _lastSelectedCountryName = item.Text2;
            // A call from the script does not re-render by itself, so the filled fields are shown here.
            StateHasChanged();
            // 🔴 Hide loader here
            await JS.InvokeVoidAsync("HideLoader");
        }
        [JSInvokable]
        public async Task OnCountrySelected(SelectedItemDto item)
        {
            await JS.InvokeVoidAsync("CheckAutoCompleteCountryStateCity");
            Model.CountryName = item.Text;
            Model.Fk_Ln_Country_Country = item.Id;

            _lastSelectedCountryName = item.Text;
            // A call from the script does not re-render by itself, so the filled fields are shown here.
            StateHasChanged();
            // 🔴 Hide loader here
            await JS.InvokeVoidAsync("HideLoader");
        }
        [JSInvokable]
        public async Task OnCitySelected(SelectedItemDto item)
        {
            await JS.InvokeVoidAsync("CheckAutoCompleteCity");
            Model.Fk_Ln_City_City = item.Id;
            Model.CityName = item.Text;
            // The city result is spread across fields: Id2 goes to County, Text2 to Community, and
            // Text3 to PinNo.
            Model.County = item.Id2;
            Model.Community = item.Text2;
            Model.PinNo = item.Text3;

            _lastSelectedCityName = item.Text;
            _lastSelectedPinNo = item.Text3;
            // A call from the script does not re-render by itself, so the filled fields are shown here.
            StateHasChanged();
            // 🔴 Hide loader here
            await JS.InvokeVoidAsync("HideLoader");
        }
        [JSInvokable]
        public async Task OnPinNoSelected(SelectedItemDto item)
        {
            // A pin has no id field of its own. Selecting one sets the city id and puts the city
            // name from Text3.
            Model.Fk_Ln_City_City = item.Id;
            Model.PinNo = item.Text;
            Model.County = item.Id2;
            Model.Community = item.Text2;
            Model.CityName = item.Text3;

            _lastSelectedPinNo = item.Text;
            _lastSelectedCityName = item.Text3;
            // A call from the script does not re-render by itself, so the filled fields are shown here.
            StateHasChanged();
            // 🔴 Hide loader here
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// Positional record filled from JS. Fields that the callback does not use (for example
        /// Text3 for country) may arrive empty.
        /// </summary>
        public record SelectedItemDto(string Id, string Text, string Id2, string Text2, string Text3);

        [JSInvokable]
        public async Task<Response> CheckCountryStateCity(string countryId)
        {
            return await AutocompleteService.GetCountryStateCity(countryId);
        }

        [JSInvokable]
        public async Task<Response> CheckStateCity(string stateId)
        {
            return await AutocompleteService.GetStateCity(stateId);
        }
        #endregion
        #region "Clear AddressInfo hierarchically while clear input textboxes"
        // --- Input clear handlers with value comparison cascade ---

        private async void CountryNameAutoCompleteClear()
        {
            // Whitespace-only text counts as empty and wipes the whole address below country.
            if (string.IsNullOrWhiteSpace(Model.CountryName))
            {
                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
                return;
            }

            // Scenario 1: User selected from autocomplete, then modified text manually
            // ID exists + text differs from what was selected → clear
            if (Model.Fk_Ln_Country_Country != null && !string.Equals(Model.CountryName, _lastSelectedCountryName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
            }

            // Scenario 2: User typed text manually, clicked away without selecting from autocomplete
            // Country text differs from what was last selected by autocomplete → clear
            if (Model.Fk_Ln_Country_Country == null && !string.Equals(Model.CountryName, _lastSelectedCountryName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("Country");
                await JS.InvokeVoidAsync("CountryAutoCompleteClear");
            }
        }

        /// <summary>
        /// This runs on blur. It is async void, so the component does not wait for it to finish.
        /// </summary>
        private async void StateNameAutoCompleteClear()
        {
            if (string.IsNullOrWhiteSpace(Model.StateName))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
                return;
            }

            // Scenario 1: User selected from autocomplete, then modified text manually
            // ID exists + text differs from what was selected → clear
            if (Model.Fk_Ln_State_State != null && !string.Equals(Model.StateName, _lastSelectedStateName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
            }

            // Scenario 2: User typed text manually, clicked away without selecting from autocomplete
            // State text differs from what was last selected by autocomplete → clear
            if (Model.Fk_Ln_State_State == null && !string.Equals(Model.StateName, _lastSelectedStateName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("State");
                await JS.InvokeVoidAsync("StateAutoCompleteClear");
            }
        }

        private async void CityNameAutoCompleteClear()
        {
            if (string.IsNullOrWhiteSpace(Model.CityName))
            {
                // City and pin clears update only the model. Unlike country and state, they make
                // no JS clear call.
                ClearFieldsCascade("City");
                return;
            }

            // Scenario 1: User selected from autocomplete, then modified text manually
            // ID exists + text differs from what was selected → clear
            if (Model.Fk_Ln_City_City != null && !string.Equals(Model.CityName, _lastSelectedCityName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("City");
            }

            // Scenario 2: User typed text manually, clicked away without selecting from autocomplete
            // City text differs from what was last selected by autocomplete → clear
            if (Model.Fk_Ln_City_City == null && !string.Equals(Model.CityName, _lastSelectedCityName, StringComparison.Ordinal))
            {
                ClearFieldsCascade("City");
            }
        }

        /// <summary>
        /// The pin checks use the city id because pin and city share Fk_Ln_City_City.
        /// </summary>
        private void PinNoAutoCompleteClear()
        {
            if (string.IsNullOrWhiteSpace(Model.PinNo))
            {
                ClearFieldsCascade("PinNo");
                return;
            }

            // Scenario 1: User selected from autocomplete, then modified text manually
            // ID exists + text differs from what was selected → clear
            if (Model.Fk_Ln_City_City != null && !string.Equals(Model.PinNo, _lastSelectedPinNo, StringComparison.Ordinal))
            {
                ClearFieldsCascade("PinNo");
            }

            // Scenario 2: User typed text manually, clicked away without selecting from autocomplete
            // PinNo text differs from what was last selected by autocomplete → clear
            if (Model.Fk_Ln_City_City == null && !string.Equals(Model.PinNo, _lastSelectedPinNo, StringComparison.Ordinal))
            {
                ClearFieldsCascade("PinNo");
            }
        }

        /// <summary>
        /// Clears cascade fields when a user modifies a lower-level field after selecting from autocomplete.
        /// Country → clears State + City + PinNo
        /// State → clears City + PinNo (+ Country if CountryWiseSearch == false)
        /// City → clears PinNo (keeps Country and State)
        /// PinNo → clears City (keeps Country and State)
        /// </summary>
        private void ClearFieldsCascade(string type)
        {
            // Each level also clears its _lastSelected value. Otherwise a retyped name equal to
            // the old selection would pass the blur check without a matching id.
            switch (type)
            {
                case "Country":
                    Model.CountryName = null;
                    Model.Fk_Ln_Country_Country = null;
                    _lastSelectedCountryName = null;

                    Model.StateName = null;
                    Model.Fk_Ln_State_State = null;
                    _lastSelectedStateName = null;

                    Model.CityName = null;
                    Model.Fk_Ln_City_City = null;
                    Model.County = null;
                    Model.Community = null;
                    Model.PinNo = null;

                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;
                    break;

                case "State":
                    Model.StateName = null;
                    Model.Fk_Ln_State_State = null;
                    _lastSelectedStateName = null;
                    // Only clear Country if user is in State-wise search mode
                    if (Model.CountryWiseSearch == false)
                    {
                        Model.CountryName = null;
                        Model.Fk_Ln_Country_Country = null;
                        
                    }
                    
                    Model.CityName = null;
                    Model.Fk_Ln_City_City = null;
                    Model.County = null;
                    Model.Community = null;
                    Model.PinNo = null;

                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;
                    break;

                case "City":
                    Model.CityName = null;
                    Model.Fk_Ln_City_City = null;
                    Model.County = null;
                    Model.Community = null;
                    Model.PinNo = null;
                    _lastSelectedCityName = null;
                    _lastSelectedPinNo = null;
                    break;

                // Clearing the pin also clears the city, since a pin selection set the city id and
                // name together.
                case "PinNo":
                    Model.CityName = null;
                    Model.Fk_Ln_City_City = null;
                    Model.County = null;
                    Model.Community = null;
                    Model.PinNo = null;
                    _lastSelectedPinNo = null;
                    _lastSelectedCityName = null;
                    break;
            }
        }
        public void Dispose()
        {
            // Releases the JS-held reference. Any later JS callbacks into this component will
            // fail.
            _dotNetRef?.Dispose();
        }
        #endregion
    }
}
