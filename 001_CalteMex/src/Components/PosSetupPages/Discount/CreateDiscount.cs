/*
 * Renders a page for adding a discount record, with a create form beside a table of existing
 * records, posts the form to an API and refreshes the table after a save. OnAuthReady builds a
 * fresh Model stamped with the company ids, and the form is drawn only once that model exists and
 * auth is ready. The table host is added on the second render, after OnAfterRenderAsync sets
 * _dataLoaded. A later render loads the table once and sets _firstRenderCompleted, which gates
 * saving and the pop-ups. A successful save reloads the table and resets the form, while a
 * "Duplicate" failure sends per-field messages back to the form.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using CalteMex.Components.Base;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using CalteMex.Models.ViewPos;

namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// ClassName from the route selects the API client, the endpoint prefix used on save, and the
    /// index page the list button opens.
    /// </summary>
    [Route("/creatediscount/{ClassName}/{CompId}")]
    public class CreateDiscount : BasePage
    {
        [Inject] private FormResetService FormReset { get; set; } = default!;
        [Parameter] public string ClassName { get; set; } = string.Empty;

        /// <summary>
        /// Replaced in InitializeItem and again by ResetForm after each successful save, so the
        /// form receives a new instance each time.
        /// </summary>
        public CalteMex.Models.ViewPos.discount Model { get; set; } = new();

        /// <summary>
        /// Reference to the table host; it stays null until a render pass with _dataLoaded true has
        /// drawn the host.
        /// </summary>
        private IndexHostDiscount? _indexHost;
        private bool _dataLoaded = false;
        /// <summary>
        /// Captured form reference used to push duplicate-field messages; it is null while the
        /// loading placeholder is shown.
        /// </summary>
        private CreateOrEditDiscount? _form1;
        /// <summary>
        /// Set once, after the first table load; SaveFormRecord ignores saves until it is true, and
        /// it is passed to the form as IsJsReady.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// Holds the EditContext that ResetForm returns together with the fresh model.
        /// </summary>
        private EditContext editContext = default!;        

        /// <summary>
        /// Sequence numbers are fixed literals per call site so the renderer can match elements
        /// between renders; keep each one unique and unchanged when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Header with title and form toggle
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            builder.AddMarkupContent(7, "\r\n                Add ");
            builder.AddContent(8, TableDisplayName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n        ");
            builder.AddMarkupContent(10, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n\r\n\r\n    ");

            // All entries button
            builder.OpenElement(12, "div");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "id", "AllEntriesBtn");
            builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the index page for the same class and company, carrying the active module as
            // the query string.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexdiscount/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n\r\n");

            // Form and table
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "FxWhFl45 PlFmCt1");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(28, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Add Detail\r\n            </h3>");
            // Until OnAuthReady runs InitializeItem, the placeholder is shown instead of the form.
            if (Model != null && AuthReady)
            {
                builder.OpenComponent<CreateOrEditDiscount>(29);
                builder.AddComponentParameter(30, "Model", Model);
                builder.AddComponentParameter(31, "OnSave", EventCallback.Factory.Create<CalteMex.Models.ViewPos.discount>(this, SaveFormRecord));
                // False on the early renders; the re-render after the first table load passes
                // true.
                builder.AddComponentParameter(32, "IsJsReady", _firstRenderCompleted);
                builder.AddComponentReferenceCapture(33, value => _form1 = (CreateOrEditDiscount)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(34, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n\r\n\r\n    \r\n    ");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "FxWhFl54 PlFmCt2");
            builder.AddAttribute(38, "id", "TableData");
            // False on the first render, so the table host first appears on the render triggered
            // from OnAfterRenderAsync.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostDiscount>(39);
                builder.AddComponentParameter(40, "ModelType", typeof(CalteMex.Models.ViewPos.discount));
                builder.AddComponentParameter(41, "ClassName", ClassName);
                builder.AddComponentParameter(42, "CompId", comp.Id);
                builder.AddComponentParameter(43, "IsDeletedList", false);
                builder.AddComponentParameter(44, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentReferenceCapture(45, value => _indexHost = (IndexHostDiscount)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs on every parameter set, so navigating to another ClassName refreshes the metadata
        /// before the next render.
        /// </summary>
        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // StateHasChanged queues the render that adds the table host; the JS setup calls then
            // run against the markup already on the page.
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("focusElement", "Name");
            }

            // Only execute the following once, just after the first successful render
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;

                // Uses the same arguments as ReloadIndexAfterSave and ResetSearchFromIndex, so
                // every load shows the same first page.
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
        /// The company and group ids are stamped onto the new model so the posted record belongs to
        /// the current company.
        /// </summary>
        private void InitializeItem()
        {
            Model = new discount
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };
            StateHasChanged();
        }

        private async Task SaveFormRecord(CalteMex.Models.ViewPos.discount model)
        {
            // A save before the table has loaded is dropped silently, without showing the loader.
            if (!_firstRenderCompleted)
            {
                return;
            }

            // The loader is shown before the try block, and every path inside it, as well as the
            // catch, hides it again.
            await JS.InvokeVoidAsync("ShowLoader");

            try
            {
            // For example, ClassName "discount" posts to "discount/Create" on the client named by
            // GetApiName("discount").
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            // Send POST request
            HttpResponseMessage response = await client.PostAsJsonAsync(ClassName + "/Create", model);
            // The body is read once as a stream and deserialized as a discount or a Response,
            // depending on the status code.
            var responseStream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // Success: deserialize to Discount and reload
                var createdDiscount = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.discount>(
                    responseStream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // The table is reloaded before the reset, so the new row is listed when the empty
                // form returns.
                await ReloadIndexAfterSave();
                ResetForm();

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                // The loader is hidden once the table reload and the pop-up have run.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
            else
            {
                // Error: deserialize to Response and stay on page
                var errorResponse = await JsonSerializer.DeserializeAsync<Response>(
                    responseStream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // Only the message "Duplicate" maps each Errors entry, keyed by property name,
                // onto a form field; other failures only show the error pop-up.
                if (errorResponse?.Message == "Duplicate")
                {
                    foreach (var duplicate in errorResponse.Errors)
                    {
                        await DynamicFormAddDuplicateError(duplicate.Key, duplicate.Value);
                    }
                }

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
            }
            catch (Exception)
            {
                // Network, deserialization and JS failures inside the try block all end here, and
                // the error pop-up is shown even before _firstRenderCompleted.
                await JS.InvokeVoidAsync("PopUpError");
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        /// <summary>
        /// Does nothing if the table host has not been captured.
        /// </summary>
        private async Task ReloadIndexAfterSave()
        {
            if (_indexHost == null)
            {
                return;
            }

            // Pauses 50 ms before the load and again before InitTable and CT.ItTlTp run on the
            // reloaded rows.
            await Task.Delay(50);

            await _indexHost.LoadIndexData(1, 25, false);

            await Task.Delay(50);

            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }

        /// <summary>
        /// If the form reference is null the message is dropped.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (_form1 != null)
            {
                await _form1.AddValidationMessage(propertyName, message);
            }
        }


        /// <summary>
        /// FormReset returns a new model and EditContext for the discount type, stamped with the
        /// same ids as InitializeItem; the cast requires result.Model to be a discount.
        /// </summary>
        private void ResetForm()
        {
            var result = FormReset.Reset(
                typeof(CalteMex.Models.ViewPos.discount),
                comp.Id,
                CompanyGroupId);

            Model = (CalteMex.Models.ViewPos.discount)result.Model;
            editContext = result.EditContext;  // Update editContext if needed for binding
        }
        
        /// <summary>
        /// Callback from the index host; after its reset and reload, this page re-renders even when
        /// the host is missing.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(1, 25, false);
            }
            StateHasChanged();
        }        
    }
}
