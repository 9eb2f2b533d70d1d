using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.Pos
{
    /// <summary>
    /// Host of CreateOrEditPos for a new point of sale. The form hands the model back through OnSave
    /// and this page posts it to {ClassName}/Create.
    /// </summary>
    [Route("/createpos/{ClassName}/{CompId}")]
    public class CreatePos : BasePage
    {
        [Parameter] public string ClassName { get; set; }
        [Inject] private FormResetService FormReset { get; set; }
        public pos Model { get; set; }
        private CreateOrEditPos form1;
        private bool _firstRenderCompleted = false;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            RefreshModelMetadata(ClassName);
        }

        /// <summary>
        /// The blank model carries the company group of the signed-in user, so it is made once auth
        /// is ready; a later signal (a token refresh) keeps what the user has entered. This may be
        /// raised off the renderer, hence InvokeAsync.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InvokeAsync(() =>
            {
                if (Model == null)
                    ResetForm();
                StateHasChanged();
            });
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _firstRenderCompleted = true;
                await JS.InvokeVoidAsync("InitFormToggle");
            }
        }

        /// <summary>
        /// A new model instance also gives a new form (the form is keyed on it), so the fields,
        /// the dropdowns and the validation messages all start blank.
        /// </summary>
        private void ResetForm()
        {
            Model = (pos)FormReset.Reset(typeof(pos), CompId, CompanyGroupId).Model;
        }

        private async Task SaveRecord(pos model)
        {
            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("ShowLoader");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);
            // Read before the status check so the failure branch can parse the same body.
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                ResetForm();
                StateHasChanged();
                await JS.InvokeVoidAsync("PopUpSuccess");
                await JS.InvokeVoidAsync("focusElement", "Name");
                return;
            }

            var res = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            });
            // On "Duplicate" each Errors key is a property name, and its message goes under that
            // field of the form.
            if (res?.Message == "Duplicate" && form1 != null)
            {
                foreach (var error in res.Errors)
                    await form1.AddValidationMessage(error.Key, error.Value);
            }
            await JS.InvokeVoidAsync("PopUpError");
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page heading with the form toggle
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            builder.AddContent(7, "Add ");
            builder.AddContent(8, TableDisplayName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">"
                + "<label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span> <span class=\"FmSh-switch\"></span></label></div>"
                + "<input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "id", "AllEntriesBtn");
            builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexpos/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Entry form
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "FxWhFl98 PlFmCt1");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(26, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i> Add Detail</h3>");
            if (Model != null)
            {
                builder.OpenComponent<CreateOrEditPos>(27);
                builder.AddComponentParameter(28, "Model", Model);
                builder.AddComponentParameter(29, "IsJsReady", _firstRenderCompleted);
                builder.AddComponentParameter(30, "OnSave", EventCallback.Factory.Create<pos>(this, SaveRecord));
                builder.SetKey(Model);
                builder.AddComponentReferenceCapture(31, component => form1 = (CreateOrEditPos)component);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(32, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
