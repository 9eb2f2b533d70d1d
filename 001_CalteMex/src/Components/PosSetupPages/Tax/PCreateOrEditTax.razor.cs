using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Tax
{
    public partial class PCreateOrEditTax : BasePage
    {
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;
        private bool TaxBreakDivVisible = false;
        private itemtax? _lastModel; 
        [Parameter] 
        public itemtax Model { get; set; } = new itemtax();

        [Parameter]
        public EventCallback<itemtax> OnSave { get; set; }
        [Parameter]
        public bool IsJsReady { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Rebuild the edit context only when the host passes a different model instance;
            // re-rendering with the same instance keeps existing validation messages and field
            // state.
            if (!ReferenceEquals(_lastModel, Model))
            {
                _lastModel = Model; 

                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                // A server refusal (e.g. a duplicate name) holds only until the next save, which
                // the server checks again; kept, it would block every later save.
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear();
            }

            var CompId = Model.GetType().GetProperty("CompId")?.GetValue(Model);

        }

        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null) return;
            var fieldIdentifier = _editContext.Field(propertyName);
            // Replaces any earlier message for this field only; other fields keep theirs.
            _messageStore.Clear(fieldIdentifier);
            _messageStore.Add(fieldIdentifier, message);
            // Without this notification the ValidationMessage components would not redraw.
            _editContext.NotifyValidationStateChanged();
        }

        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            // Clears messages on every field, not just this one, so only the duplicate error
            // remains shown.
            _messageStore.Clear();
            var identifier = _editContext.Field(fieldName);
            _messageStore.Add(identifier, message);

            _editContext.NotifyValidationStateChanged();
        }

        private void OnApplyGstChanged()
        {
            // Runs after the bound checkbox value is written, whichever way the split was
            // switched: switched on, both components start empty at zero; switched off, no
            // earlier component stays on the record.
            Model.Tax1 = "";
            Model.Tax1Percentage = 0;
            Model.Tax2 = "";
            Model.Tax2Percentage = 0;
        }

        private async Task Submit()
        {
            await OnSave.InvokeAsync(Model);
        }

    }
}
