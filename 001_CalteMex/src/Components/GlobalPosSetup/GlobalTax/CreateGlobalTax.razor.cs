/*
 * Provides the form for creating a glitemtax record, which starts out stamped with the company and
 * group ids. It posts the record to the API named by ClassName. On success it reloads the first
 * page of the index host, resets the form and shows a success popup. On failure it shows
 * duplicate-field errors on the form. Saving is blocked until OnAfterRenderAsync has finished the
 * first index load, which it marks by setting _firstRenderCompleted.
 */
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax;

public partial class CreateGlobalTax
{
    /// <summary>
    /// Supplies a fresh model and EditContext after each successful save, used by ResetForm.
    /// </summary>
    [Inject] private FormResetService FormReset { get; set; }

    [Parameter] public string ClassName { get; set; } = string.Empty;
    public glitemtax Model { get; set; } = new();
    private IndexHostGlobalTax? _indexHost;
    private bool _dataLoaded = false;
    private CreateOrEditGlobalTax? _form1;
    /// <summary>
    /// Set only once, in OnAfterRenderAsync, after the index host exists and its first page has
    /// loaded; SaveFormRecord does nothing while it is false.
    /// </summary>
    private bool _firstRenderCompleted = false;
    EditContext editContext;

    protected override void OnAuthReady()
    {
        base.OnAuthReady();
        InitializeItem();
    }

    private void InitializeItem()
    {
        // Replaces any earlier model so each new entry starts with the current company and group
        // ids.
        Model = new glitemtax
        {
            CompId = comp.Id,
            CompGroupId = CompanyGroupId
        };
        StateHasChanged();
    }

    private async Task SaveFormRecord(glitemtax model)
    {
        // Returns before the loader is shown, so an early submit leaves no loader on screen.
        if (!_firstRenderCompleted)
            return;// Wait for all initial async JS/bootstrap initialization
        await JS.InvokeVoidAsync("ShowLoader");
        try
        {
        var serviceClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
        var response = await serviceClient.PostAsJsonAsync(ClassName + "/Create", model);
        var stream = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            await JsonSerializer.DeserializeAsync<glitemtax>(
                stream,
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
            // The index is reloaded before the form reset, so the table shows the saved row while
            // the user gets an empty form.
            await ReloadIndexAfterSave();
            ResetForm();
            if(_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
                await JS.InvokeVoidAsync("focusElement", "Name");
            }
            StateHasChanged();
          
        }
        else
        {
            var validation = await JsonSerializer.DeserializeAsync<Response>(
                stream,
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

            // Only a "Duplicate" message has its Errors mapped onto form fields, each key naming a
            // property; any other failure just shows the error popup.
            if (validation?.Message == "Duplicate")
            {
                foreach (var item in validation.Errors)
                    await DynamicFormAddDuplicateError(item.Key, item.Value);
            }
            if(_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }
        }
        finally
        {
            // Sits in finally so the loader hides even when the request or deserialization throws.
            await JS.InvokeVoidAsync("HideLoader");
        }
    }

 

    private async Task ReloadIndexAfterSave()
    {
        if (_indexHost == null) return;
        await Task.Delay(50); // short delay to ensure data is saved
        // Reloads page 1 with 25 rows, the same arguments as the initial load.
        await _indexHost.LoadIndexData(1, 25, false);
        await Task.Delay(50);      // let Blazor paint rows
        await JS.InvokeVoidAsync("InitTable"); // align headers after data exists
        await JS.InvokeVoidAsync("CT.ItTlTp"); // update tooltips after table render

    }

    private async Task DynamicFormAddDuplicateError(string propertyName, string message)
    {
        // Without the form reference, duplicate messages are not shown anywhere.
        if (_form1 != null)
        {
            await _form1.AddValidationMessage(propertyName, message);
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _dataLoaded = true;
            StateHasChanged();
            await JS.InvokeVoidAsync("InitFormToggle");
            await JS.InvokeVoidAsync("focusElement", "Name");
        }
        

        // Can run on a later render than the first, once _indexHost is set; the flag limits the
        // initial index load to a single run.
        if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
        {
            _firstRenderCompleted = true;
            await _indexHost.LoadIndexData(1, 25, false);
            await JS.InvokeVoidAsync("CT.ItTlTp");
            await JS.InvokeVoidAsync("InitTable");
        }
    }

    private async Task ResetSearchFromIndex()
    {
        if (_indexHost != null)
        {
            await _indexHost.ResetAndReload(1, 25, false);
        }
        StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs each time parameters are set, so a changed ClassName refreshes its metadata.
        RefreshModelMetadata(ClassName);
        await Task.CompletedTask;
    }


    private void ResetForm()
    {
        var result = FormReset.Reset(
            typeof(glitemtax),
            comp.Id,
            CompanyGroupId);

        // The cast relies on Reset returning a glitemtax for the type passed in.
        Model = (glitemtax)result.Model;
        editContext = result.EditContext;
    }
}
