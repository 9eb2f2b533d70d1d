/*
 * Renders a page for adding a menu sub-category record, with a form on one side and a listing of
 * existing records on the other. The listing is wired to client-side scripts. The route supplies a
 * class name, which OnParametersSetAsync resolves to a loaded type and which also selects the API
 * client and the save endpoint path. Rendering takes two passes: the first render sets _dataLoaded
 * so the listing host appears, and in the next pass, with the host reference captured, the first
 * page is loaded and tooltip and table scripts start once. The form calls SaveRecord through
 * OnSave; a success reloads the listing and swaps in a fresh model, while a duplicate response is
 * mapped back to per-field validation messages on the form.
 */
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.MenuSubCategory
{

    [Route("/createmusubctg/{ClassName}/{CompId}")]
    public class CreateMuSubCtg : CalteMex.Components.Base.BasePage
    {
        /// <summary>
        /// Route segment naming the model type; it is used to find ModelType, to build the API
        /// client name and the "/Create" path, and it is passed to the listing host and the "All
        /// entries" link.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; }
        public Type ModelType { get; set; }

        /// <summary>
        /// Page number and size used for every listing load on this page; with these values each
        /// load asks for page 1 with 25 rows.
        /// </summary>
        int pagenoselect = 1; int pagesize = 25;
        /// <summary>
        /// Stays null until IndexHostMuSubCtg has rendered, which only happens once _dataLoaded is
        /// true, so each method here checks it for null before calling it.
        /// </summary>
        private IndexHostMuSubCtg? _indexHost;  // holds child reference
        /// <summary>
        /// Stays false during the first render, so the listing host is only added in the pass that
        /// follows firstRender.
        /// </summary>
        private bool _dataLoaded = false;

        [Inject]
        private FormResetService FormReset { get; set; }
        public menusubcategory Model { get; set; } = new menusubcategory();
        EditContext? editContext;
        ValidationMessageStore? messageStore;
        /// <summary>
        /// Replaced by the component reference capture when the form renders;
        /// DynamicFormAddDuplicateError sends validation messages to whichever instance this holds.
        /// </summary>
        CreateOrEditMuSubCtg form1 = new CreateOrEditMuSubCtg();
        private readonly CalteMex.Components.Base.BuildPagingModelForBlazorHelper _pagingHelper
        = new CalteMex.Components.Base.BuildPagingModelForBlazorHelper();
        private Guid FormKey = Guid.NewGuid();

        /// <summary>
        /// Set true when the first listing load starts. From then on it stops the one-time setup
        /// from repeating, lets SaveRecord call the loader and popup scripts, and is passed to the
        /// form as IsJsReady.
        /// </summary>
        bool _firstRenderCompleted = false;

        /// <summary>
        /// The integer sequence numbers are fixed per position in the code, and Blazor's diff
        /// relies on them to match elements between renders, so a new element needs its own number
        /// rather than a renumbering of existing ones.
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
            builder.AddContent(7, "Add ");
            builder.AddContent(8, TableDisplayName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10,
                "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n" +
                "                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n" +
                "                    <span class=\"FmSh-switch\"></span></label></div>\r\n" +
                "            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();

            // All entries button
            builder.OpenElement(12, "div");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "id", "AllEntriesBtn");
            builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Navigates to the index page for the same class and company, carrying the active
            // module in the query string.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexmusubctg/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Form and table
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "FxWhFl35 PlFmCt1");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(28,
                "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n" +
                "                Add Detail\r\n" +
                "            </h3>");
            // Until the base page reports authentication ready, a loading placeholder is shown
            // instead of the form; OnAuthReady then sets Model with the company ids and
            // re-renders.
            if (Model != null && AuthReady)
            {
                builder.OpenComponent<CreateOrEditMuSubCtg>(29);
                builder.AddComponentParameter(30, "OnSave", EventCallback.Factory.Create<menusubcategory>(this, new Func<menusubcategory, Task>(SaveRecord)));
                builder.AddComponentParameter(31, "Model", Model);
                builder.AddComponentParameter(32, "IsJsReady", _firstRenderCompleted);
                // Captures the child instance so that duplicate errors from a failed save can be
                // pushed into its validation messages.
                builder.AddComponentReferenceCapture(33, value => form1 = (CreateOrEditMuSubCtg)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(34, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "FxWhFl64 PlFmCt2");
            builder.AddAttribute(38, "id", "TableData");
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostMuSubCtg>(39);
                builder.AddComponentParameter(40, "ModelType", ModelType);
                builder.AddComponentParameter(41, "ClassName", ClassName);
                builder.AddComponentParameter(42, "IsDeletedList", false);
                // Lets the listing host ask this page to reset its search through
                // ResetSearchFromIndex.
                builder.AddComponentParameter(43, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentReferenceCapture(44, value => _indexHost = (IndexHostMuSubCtg)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // 1. INITIALIZE STATE & UI
            // Runs only once when the component first loads
            if (firstRender)
            {
                // Setting this and calling StateHasChanged triggers a second render in which the
                // listing host is created and its reference captured; the block below finds
                // _indexHost non-null only in that later pass.
                _dataLoaded = true;
                StateHasChanged();

                // Initialize UI scripts that don't depend on data
                await JS.InvokeVoidAsync("InitFormToggle");
            }

            // 2. DATA-DRIVEN LOGIC
            // We use '!_firstRenderCompleted' to ensure this inner block 
            // only ever runs once, even if data is reloaded later.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true; // Lock the gate immediately

                // 1. Load the data into the virtualized list or table
                await _indexHost.LoadIndexData(pagenoselect, pagesize,false);

                // 2. Initialize Tooltips (Crucial for math stability)
                await JS.InvokeVoidAsync("CT.ItTlTp");

                // 3. Initialize DataTables
                // DataTables needs to be the LAST thing we do in this block so it can read 
                // the final heights of the rows and tooltips.
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// Fills CompId and CompGroupId on Model by reflection over ModelType, looking up
        /// properties by name so that a missing property is skipped by the null-conditional call.
        /// It proceeds only when auth is ready, the type is resolved and Model is null, and it then
        /// sets a new FormKey and schedules a re-render through InvokeAsync.
        /// </summary>
        private void TryCreateModel()
        {
            if (!AuthReady)
                return;

            if (ModelType is null)
                return;

            if (Model is not null)
                return;

            ModelType.GetProperty("CompId")
                     ?.SetValue(Model, comp.Id);

            ModelType.GetProperty("CompGroupId")
                     ?.SetValue(Model, CompanyGroupId);

            FormKey = Guid.NewGuid();

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Runs the reflective fill first and then InitializeItem, which unconditionally sets Model
        /// to a new menusubcategory carrying the current company id and group id.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            TryCreateModel();
            InitializeItem();
        }

        private void InitializeItem()
        {
            Model = new menusubcategory
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };

            StateHasChanged();
        }
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);

            // Scans every type of every loaded assembly and takes the first whose simple name
            // equals ClassName, without checking the namespace.
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == ClassName);

            // An unknown class name in the route throws here, on each parameter set, instead of
            // rendering an empty page.
            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");


            TryCreateModel();
        }



        /// <summary>
        /// Handles the form's OnSave by posting the model as JSON to "{ClassName}/Create" on the
        /// client returned for GetApiName(ClassName); the loader and popup scripts are only called
        /// once _firstRenderCompleted is true.
        /// </summary>
        private async Task SaveRecord(object model)
        {
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("ShowLoader");
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync(ClassName + "/Create", model);

            // The body is read before the status check so that the failure branch can deserialize
            // it into Response.
            var contentStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await ReloadIndexAfterSave();
                ResetForm();
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                await JS.InvokeVoidAsync("focusElement", "Name");

            }
            else
            {
                // Deserialize the stream into your model
                var r = await JsonSerializer.DeserializeAsync<Response>(
                    contentStream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // Only a response whose Message is "Duplicate" has its Errors mapped to fields:
                // each key is taken as a property name and its value as the message shown on that
                // field. Any other failure only shows the error popup.
                if (r?.Message == "Duplicate")
                {
                    foreach (var item in r.Errors)
                    {
                        await DynamicFormAddDuplicateError(item.Key,
                            item.Value);
                    }
                }
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                return;
            }
            // After a success, this waits 50 ms and then runs the tooltip and table setup again,
            // after the calls already made in ReloadIndexAfterSave.
            await Task.Delay(50);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            await JS.InvokeVoidAsync("InitTable");
        }
        /// <summary>
        /// Does nothing when form1 is null, so a duplicate error arriving without a captured form
        /// is dropped.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (form1 != null)
            {
                await form1.AddValidationMessage(propertyName, message);
            }
        }
        /// <summary>
        /// Reloads the same page (pagenoselect, pagesize) that was first loaded, pausing 50 ms
        /// before and after so the rendered rows exist before InitTable and the tooltip script run.
        /// Here table setup comes before tooltips, the reverse of the order in the first load.
        /// </summary>
        private async Task ReloadIndexAfterSave()
        {
            if (_indexHost == null)
                return; // safety guard (important on slower loads)

            // IMPORTANT: small delay ensures DOM settles
            await Task.Delay(50);

            // Reload the table data
            await _indexHost.LoadIndexData(pagenoselect, pagesize,false);

            // Let Blazor finish DOM updates before JS
            await Task.Delay(50);

            // Reinitialize DataTables
            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");

        }

        /// <summary>
        /// Asks the injected FormResetService for a fresh menusubcategory bound to the current
        /// company and group. Replacing Model means the form receives a blank record as its Model
        /// parameter on the next render, and the returned EditContext is kept in editContext.
        /// </summary>
        private void ResetForm()
        {
            var result = FormReset.Reset(
                typeof(menusubcategory),
                comp.Id,
                CompanyGroupId);

            Model = (menusubcategory)result.Model;
            editContext = result.EditContext;
        }

        // Called when user starts a new search from index
        private async Task ResetSearchFromIndex()
        {
            // Goes back to page 1 with 25 rows, the same values as the initial pagenoselect and
            // pagesize, and then re-renders this page whether or not the host exists.
            if (_indexHost != null)
            {
                // Reset index state
                await _indexHost.ResetAndReload(1, 25, false);
            }

            StateHasChanged();
        }
    }
}
