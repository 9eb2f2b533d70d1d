/*
 * Loads and holds the apps mapped to the current company and user, plus a project name list, for
 * the account apps page. The page reports a blank company id in ErrorMessage when parameters are
 * set, and clears the side navigation module after the first render. Once authentication is ready,
 * OnAuthReady loads projects first and then apps, and re-renders if the page is still alive.
 * Loading apps redirects away when the company id is "NoCompany". Otherwise it calls the sale API
 * and deserializes the reply, recording status or exception text in ErrorMessage for display.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Encodings.Web;
using PelmeNia.OtherMethods;
using CalteMex.Components.Base;
using CalteMex.Models;
using CalteMex.Services;

namespace CalteMex.Components.AccountPages
{
    public partial class AppsView : BasePage
    {

        [Inject] private IExternalNavigator ExternalNavigator { get; set; }

        List<CsAppUserMap> Apps = new List<CsAppUserMap>();
        List<CsProjectName> ProjectList = new List<CsProjectName>();

        string ErrorMessage;
        private bool ShowApps;

        protected override async Task OnParametersSetAsync()
        {
            // A blank id only sets the message; it does not stop the later loads.
            if (string.IsNullOrWhiteSpace(comp.Id))
            {
                ErrorMessage = "Company ID not provided.";
            }
      
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            if (firstRender)
            {
                // Clear old company/branch nav
                await LayoutState.SetModuleAsync(CsSideNavModule.None);
            }
        }
        /// <summary>
        /// The method is async void, so every exception is caught here; none can reach the caller.
        /// </summary>
        protected override async void OnAuthReady()
        {
            try
            {
                await LoadProjectsAsync();
                await LoadAppsViewAsync();
                if (!IsDisposed)
                    await InvokeAsync(StateHasChanged);
            }
            // Ignore errors once the page has been disposed
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                // Other failures still trigger a re-render so the page shows whatever state was
                // reached.
                if (!IsDisposed)
                {
                    try { await InvokeAsync(StateHasChanged); }
                    catch (ObjectDisposedException) { }
                }
            }
        }


        async Task LoadProjectsAsync()
        {
            CsProjectName projectname = new CsProjectName(ApiFactory);
            // ReturnList runs on the thread pool, and its list then replaces ProjectList.
            var task = Task.Run(() => projectname.ReturnList());
            var ls = await task;
            ProjectList = ls;
        }


        async Task LoadAppsViewAsync()
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");


                // The role is fixed to "Owner", so a "NoCompany" id goes to the create-business
                // page.
                string? userrole = "Owner";
                if (comp.Id == "NoCompany" && userrole == "CompanyUser")
                {
                    Nav.NavigateTo("/account/login?UserNoComp=true", true);
                    return;
                }
                else if (comp.Id == "NoCompany" && userrole == "Owner")
                {
                    //Show page to create new customer
                    Nav.NavigateTo("/business/mybusiness/create?ParentCompany=true", true);
                    return;
                }


                var client = await ApiFactory.CreateClient("APISale", false);

                // ResponseHeadersRead returns once headers arrive, and the body is read as a
                // stream below.
                var lv_response = await client.GetAsync("AppModuleSale/CompanyMappedApps/" + comp.Id + "/" + UserId,
                HttpCompletionOption.ResponseHeadersRead);

                // The status is recorded with prefix "1:-" whatever the outcome, and a failure
                // overwrites it with "3:-".
                ErrorMessage = "1:-" + lv_response.StatusCode.ToString();

                if (lv_response.IsSuccessStatusCode)
                {
                    using var stream = await lv_response.Content.ReadAsStreamAsync();
                    var opt = new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    };
                    // The reply is a CsAppUserMap wrapper whose Apps list replaces Apps. A JSON
                    // null body makes result null, so the next line throws into the catch.
                    var result = await JsonSerializer.DeserializeAsync<CsAppUserMap>(stream, opt);
                    Apps = result.Apps;
                    await JS.InvokeVoidAsync("HideLoader");

                }
                else
                {
                    ErrorMessage = "3:-" + lv_response.StatusCode.ToString();
                    await JS.InvokeVoidAsync("HideLoader");
                }
            }
            catch (Exception ex)
            {
                // The loader is hidden here too, so it does not stay visible after an error.
                ErrorMessage = "Something went wrong: " + ex.Message;
                await JS.InvokeVoidAsync("HideLoader");
            }

        }
    }
}
