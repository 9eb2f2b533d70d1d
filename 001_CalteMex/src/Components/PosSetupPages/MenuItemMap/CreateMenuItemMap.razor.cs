/*
 * Backs a Blazor page that creates a menuitemmap record for the current company and shows an index
 * of existing records next to the form. Parameter changes refresh the model metadata, auth
 * readiness seeds a new Model with the company and group ids, and the first render sets up the JS
 * widgets and then loads the first index page once. Saving posts the model to the API chosen from
 * ClassName. On success the index is reloaded and the form reset, while a "Duplicate" response
 * sends each returned field error into the form. _firstRenderCompleted blocks saving until that
 * first index load has started.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    [Route("/createmenuitemmap/{ClassName}/{CompId}")]
    public partial class CreateMenuItemMap : BasePage
    {
        [Inject] private FormResetService FormReset { get; set; } = default!;
        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        public menuitemmap Model { get; set; } = new();

        private IndexHostMenuItemMap _indexHost = null!;
        private bool _dataLoaded;
        private CreateOrEditMenuItemMap _form1 = null!;
        private bool _firstRenderCompleted;
        EditContext editContext;

        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Setting _dataLoaded and asking for another render lets the block below run on a
                // later pass if _indexHost is still unassigned on this one.
                _dataLoaded = true;
                StateHasChanged();

                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("focusElement", "Name");
            }

            // Runs once, on the first render pass where the index host reference exists.
            if (_dataLoaded && _indexHost is not null && !_firstRenderCompleted)
            {
                // The flag is set before the awaits, so renders that happen during them cannot
                // start a second initial load.
                _firstRenderCompleted = true;

                // Loads page 1 of the index with 25 rows per page.
                await _indexHost.LoadIndexData(1, 25, false);
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InitializeItem();
        }
        private void InitializeItem()
        {
            // Each new record carries the current company id and its group id, and these are kept
            // when the form is reset.
            Model = new menuitemmap
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };

            StateHasChanged();
        }

        private async Task SaveFormRecord(menuitemmap model)
        {
            // A save that arrives before the initial index load has begun is dropped without
            // feedback.
            if (!_firstRenderCompleted)
                return;

            await JS.InvokeVoidAsync("ShowLoader");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // For ClassName "menuitemmap" this posts to "menuitemmap/Create".
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                var result = await JsonSerializer.DeserializeAsync<menuitemmap>(content, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                await ReloadIndexAfterSave();
                ResetForm();
                await JS.InvokeVoidAsync("HideLoader");

                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpSuccess");

                StateHasChanged();
            }
            else
            {
                // Only a body whose Message is exactly "Duplicate" shows field errors; any other
                // failure only shows the error popup.
                var errorModel = await JsonSerializer.DeserializeAsync<Response>(content, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                if (errorModel?.Message == "Duplicate")
                {
                    // Each key is treated as a form property name and each value as the message
                    // shown under it.
                    foreach (var keyValuePair in errorModel.Errors)
                    {
                        await DynamicFormAddDuplicateError(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpError");

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        private async Task ReloadIndexAfterSave()
        {
            if (_indexHost is null)
                return;

            await Task.Delay(50);
            await _indexHost.LoadIndexData(1, 25, false);
            await Task.Delay(50);

            // The table scripts run again after the reload so they reach the newly rendered rows.
            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }

        /// <summary>
        /// Does nothing if the form component reference has not been captured.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (_form1 is not null)
            {
                await _form1.AddValidationMessage(propertyName, message);
            }
        }

        /// <summary>
        /// Swaps in a new model and EditContext for the same company and group, so the entered
        /// values and the old validation state are dropped.
        /// </summary>
        void ResetForm()
        {
            var result = FormReset.Reset(typeof(menuitemmap), comp.Id, CompanyGroupId);
            Model = (menuitemmap)result.Model;
            editContext = result.EditContext;
        }

        /// <summary>
        /// Resets the index search and reloads page 1 at 25 rows, then asks for a re-render even
        /// when no index host exists.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost is not null)
            {
                await _indexHost.ResetAndReload(1, 25, false);
            }

            StateHasChanged();
        }
    }
}
