using CalteMex.Components.Base;
using PelmeNia.JWTService;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.AccountPages
{
    /// <summary>
    /// Where the apps hub sends an owner without a company: the business form, saved through the
    /// API; the hub of the new company then opens through single sign-on, so the new token carries
    /// the company.
    /// </summary>
    [Route("/business/mybusiness/create")]
    public class CreateMyBusiness : BasePage
    {
        [Inject] private ISsoService Sso { get; set; } = default!;

        private CsNewCustomerComp Model = new();
        private List<CsAppModuleWithApp> AppWithModel = new();
        private CreateOrEditCustomer Form;

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InvokeAsync(LoadAppsAsync);
        }

        /// <summary>
        /// Every app with its modules, all unticked, for the form's app and module picks.
        /// </summary>
        private async Task LoadAppsAsync()
        {
            var client = await ApiFactory.CreateClient("APISale");
            var response = await client.GetAsync("AppModuleSale/AppWithModules");
            if (response.IsSuccessStatusCode)
                AppWithModel = await response.Content.ReadFromJsonAsync<List<CsAppModuleWithApp>>() ?? new();
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"Hg PgLtRt10 Wh100p BrRs15\"><div class=\"CrWe HgCn\"><h1 class=\"FxGw1 FtSe20 Mm:FtSe32\">Create My Business</h1></div></div>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");
            builder.OpenComponent<CreateOrEditCustomer>(3);
            builder.AddComponentParameter(4, nameof(CreateOrEditCustomer.Model), Model);
            builder.AddComponentParameter(5, nameof(CreateOrEditCustomer.AppWithModel), AppWithModel);
            builder.AddComponentParameter(6, nameof(CreateOrEditCustomer.OnSave), EventCallback.Factory.Create<CsNewCustomerComp>(this, SaveAsync));
            builder.AddComponentReferenceCapture(7, form => Form = (CreateOrEditCustomer)form);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// A refused name or email is shown on its field; any other failure as the error popup.
        /// </summary>
        private async Task SaveAsync(CsNewCustomerComp model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient("APISale");
            var response = await client.PostAsJsonAsync("CsNewCustomerComp/Create", model);
            var reply = await response.Content.ReadFromJsonAsync<JsonElement>();

            if (response.IsSuccessStatusCode)
            {
                var target = "/appsview/" + reply.GetProperty("id").GetString();
                Nav.NavigateTo(await Sso.GetSsoUrlAsync(target) ?? target, forceLoad: true);
            }
            else if (reply.TryGetProperty("errors", out var errors) && errors.ValueKind == JsonValueKind.Object)
            {
                foreach (var error in errors.EnumerateObject())
                    Form.AddDuplicateError(error.Name, error.Value.GetString());
                await JS.InvokeVoidAsync("HideLoader");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
}
