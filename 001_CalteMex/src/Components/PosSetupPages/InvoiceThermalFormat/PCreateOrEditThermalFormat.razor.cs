/*
 * Backs a Blazor form for creating or editing an invoicethermalformat model. When parameters
 * arrive, it builds an edit context and message store for each new model instance. Once the
 * model's CompId holds a value, it loads options for every property marked with
 * FormDropdownAttribute into a cache keyed by property name. Save, change and file-selection
 * events go to the parent through callbacks. The parent can push validation messages back through
 * the two public methods, which do nothing until a model has arrived.
 */
namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat
{
    using CalteMex.Components.Base;
    using CalteMex.Models.ViewPos;
    using PelmeNia.ImagesMethods;
    using PelmeNia.ModelValidation;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using System.Collections.Generic;
    using System.Reflection;

    public partial class PCreateOrEditThermalFormat : BasePage
    {
        [Inject]
        private FormDropdownService DropdownService { get; set; }

        [Parameter]
        public Type ModelType {  get; set; }

        [Parameter]
        public invoicethermalformat Model { get; set; } = new();

        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();

        [Parameter]
        public EventCallback<invoicethermalformat> OnSave { get; set; }
        [Parameter] public EventCallback OnFormatChanged { get; set; }
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;
        private invoicethermalformat _lastModel;
        private invoicethermalformat _dropdownModel;
        [Parameter]
        public EventCallback<CsUploadImages> OnFilesSelect { get; set; }

        [Parameter]
        public bool IsJsReady { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // This is a reference comparison, so the context is rebuilt only when the parent
            // passes a different instance, not on every re-render.
            if (_lastModel != Model && Model != null)
            {
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
                _lastModel = Model;
            }

            if (Model == null)
                return;

            var compIdProp = Model.GetType().GetProperty("CompId");
            // Without a CompId value _dropdownModel stays unset, so a later call with CompId
            // filled still loads the options.
            if (compIdProp?.GetValue(Model) == null)
                return;

            // Options are loaded once per model. Each preview change re-renders the parent, which
            // sends the same model again; reloading then would empty the POS list on every key.
            if (_dropdownModel == Model)
                return;
            _dropdownModel = Model;

            // Clearing drops keys left by the previous model, whose type may have other marked
            // properties.
            _dropdownCache.Clear();

            var properties = Model.GetType().GetProperties();

            foreach (var p in properties)
            {
                if (p.GetCustomAttribute<FormDropdownAttribute>() != null)
                {
                    // Properties are fetched one after another, each awaited before the next.
                    _dropdownCache[p.Name] = await DropdownService.GetDropdownAsync(Model, p);
                }
            }

            // Forces a re-render so the options loaded after the awaits appear.
            StateHasChanged();
        }

        private async Task Submit()
        {
            await OnSave.InvokeAsync(Model);
        }
        private async Task NotifyChange()
        {
            await OnFormatChanged.InvokeAsync();
        }

        private async Task HandleFileSelected(InputFileChangeEventArgs e)
        {
            var file = e.File;
            // The file is passed up with status None, and this component does no upload itself.
            var uploaded = new CsUploadImages
            {
                File = file,
                Status = UploadStatus.None
            };

            await OnFilesSelect.InvokeAsync(uploaded);
        }


        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;
            // Clears messages on every field, so this duplicate error is the only one left.
            _messageStore.Clear();
            var field = _editContext.Field(fieldName);
            _messageStore.Add(field, message);
            _editContext.NotifyValidationStateChanged();
        }

        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            var field = _editContext.Field(propertyName);

            // Only this field's earlier message is replaced, and messages on other fields stay.
            _messageStore.Clear(field);

            _messageStore.Add(field, message);

            _editContext.NotifyValidationStateChanged();
        }

    }
}
