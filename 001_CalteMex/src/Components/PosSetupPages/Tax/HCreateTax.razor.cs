/*
 * Page for adding records of the type named by ClassName, with an entry form beside a listing of
 * existing entries. Rendering is staged: the form waits for AuthReady, whose handler builds a
 * Model carrying the company and group ids, while the listing is added only after the first render
 * and loads its first view once its reference is captured. A save posts the model to the
 * ClassName's Create endpoint. Success reloads the listing and resets the form; a "Duplicate"
 * failure turns each returned field error into a form validation message.
 */
using System;
using CalteMex.Components.Base;
using CalteMex.Components.PosSetupPages.Tax;
using CalteMex.Models;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Tax
{


    [Route("/createtax/{ClassName}/{CompId}")]
    public class HCreateTax : BasePage
    {
        [Inject]
        FormResetService FormReset { get; set; }

        [Parameter]
        public string ClassName { get; set; } = string.Empty;
        /// <summary>
        /// Replaced as a whole by InitializeItem and ResetForm; each new instance reaches the form
        /// on the next render.
        /// </summary>
        public itemtax Model { get; set; } = new CalteMex.Models.ViewPos.itemtax();

        /// <summary>
        /// Stays null until the listing is rendered, which happens only after _dataLoaded is set.
        /// </summary>
        private MIndexHostTax? _indexHost;
        private bool _dataLoaded = false;
        private PCreateOrEditTax? _form1;
        /// <summary>
        /// Set once the listing has loaded for the first time; until then saves are ignored and the
        /// form receives IsJsReady false.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// Holds the EditContext that the reset service returns together with the fresh model.
        /// </summary>
        private EditContext editContext;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.OpenElement(6, "span");
            __builder.AddMarkupContent(7, "\r\n                Add ");
            __builder.AddContent(8, TableDisplayName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\r\n        ");
            __builder.AddMarkupContent(10, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n\r\n\r\n    ");
            __builder.OpenElement(12, "div");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(15, "button");
            __builder.AddAttribute(16, "id", "AllEntriesBtn");
            __builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the index page for the same ClassName and company and carries the active
            // module in the "module" query value.
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indextax/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            __builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\r\n\r\n");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "FxWhFl35 PlFmCt1");
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(28, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Add Detail\r\n            </h3>");
            // The form waits for AuthReady because OnAuthReady is where Model gets its CompId and
            // CompGroupId.
            if (Model != null && AuthReady)
            {
                __builder.OpenComponent<PCreateOrEditTax>(29);
                __builder.AddComponentParameter(30, "Model", Model);
                __builder.AddComponentParameter(31, "OnSave", EventCallback.Factory.Create<itemtax>(this, SaveFormRecord));
                // The form sees true only on a render that happens after _firstRenderCompleted is
                // set in OnAfterRenderAsync.
                __builder.AddComponentParameter(32, "IsJsReady", _firstRenderCompleted);
                __builder.AddComponentReferenceCapture(33, value => _form1 = (PCreateOrEditTax)value);
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddMarkupContent(34, "<div>Loading form...</div>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(35, "\r\n\r\n\r\n    \r\n    ");
            __builder.OpenElement(36, "div");
            __builder.AddAttribute(37, "class", "FxWhFl64 PlFmCt2");
            __builder.AddAttribute(38, "id", "TableData");
            // False on the first render, so the listing joins the tree only on the re-render
            // requested in OnAfterRenderAsync.
            if (_dataLoaded)
            {
                __builder.OpenComponent<MIndexHostTax>(39);
                __builder.AddComponentParameter(40, "ModelType", typeof(itemtax));
                __builder.AddComponentParameter(41, "ClassName", ClassName);
                __builder.AddComponentParameter(42, "CompId", comp.Id);
                __builder.AddComponentParameter(43, "IsDeletedList", false);
                __builder.AddComponentParameter(44, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                __builder.AddComponentReferenceCapture(45, value => _indexHost = (MIndexHostTax)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Runs on every parameter change, so a new ClassName on the same page instance refreshes
        /// the metadata too.
        /// </summary>
        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Setting the flag and calling StateHasChanged queues a second render that adds
                // the listing and captures _indexHost.
                _dataLoaded = true;
                StateHasChanged();

                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("focusElement", "Name");
            }

            // Runs on whichever after-render pass first finds the listing captured; the flag keeps
            // it to a single run.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;

                // Same 1, 25, false arguments as the reload after a save and the search reset, so
                // all three paths show the same first view.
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


        /// <summary>
        /// Posts the form's model and reacts to the outcome; the loader shown at the start is
        /// hidden in the finally block even if a call throws.
        /// </summary>
        private async Task SaveFormRecord(itemtax model)
        {
            if (!_firstRenderCompleted)
                return;

            await JS.InvokeVoidAsync("ShowLoader");

            try
            {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);
            // The body stream is read before the status check because both branches deserialize
            // from it, into different types.
            var responseStream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                var options = new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                };

                var addedItem = await JsonSerializer.DeserializeAsync<itemtax>(responseStream, options);

                // The listing reloads before the form resets, so the new entry is listed while the
                // fields clear.
                await ReloadIndexAfterSave();
                ResetForm();

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    await JS.InvokeVoidAsync("focusElement", "Name");
                }

                StateHasChanged();
            }
            else
            {
                var options = new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                };

                var errorResponse = await JsonSerializer.DeserializeAsync<Response>(responseStream, options);

                // Only a Message of exactly "Duplicate" maps Errors, keyed by property name, onto
                // form fields; any other failure just shows the error popup.
                if (errorResponse?.Message == "Duplicate")
                {
                    foreach (var kvp in errorResponse.Errors)
                    {
                        await DynamicFormAddDuplicateError(kvp.Key, kvp.Value);
                    }
                }

                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpError");

                StateHasChanged();
            }
            }
            finally
            {
                await JS.InvokeVoidAsync("HideLoader");
            }
        }

        /// <summary>
        /// Does nothing until the listing exists; otherwise waits 50 ms before and after reloading
        /// it, then re-runs the table and tooltip scripts.
        /// </summary>
        private async Task ReloadIndexAfterSave()
        {
            if (_indexHost == null)
                return;

            await Task.Delay(50);
            await _indexHost.LoadIndexData(1, 25, false);
            await Task.Delay(50);

            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }

        /// <summary>
        /// The message is dropped when the form reference has not been captured.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (_form1 != null)
                await _form1.AddValidationMessage(propertyName, message);
        }

        private void ResetForm()
        {
            // Asks the reset service for a new itemtax with the company and group ids, replacing
            // both Model and editContext.
            var result = FormReset.Reset(typeof(itemtax), comp.Id, CompanyGroupId);
            Model = (itemtax)result.Model;
            editContext = result.EditContext;
        }
        private void InitializeItem()
        {
            Model = new itemtax()
            {
                CompId = comp.Id,
                CompGroupId=CompanyGroupId

            };

  
            // Re-renders so the form branch, gated on AuthReady, shows with the new model.
            StateHasChanged();
        }
        /// <summary>
        /// Callback handed to the listing: it resets and reloads with the same first-view
        /// arguments, then re-renders this page.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);

            StateHasChanged();
        }
    }
}
