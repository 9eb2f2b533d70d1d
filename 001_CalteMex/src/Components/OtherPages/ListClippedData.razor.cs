/*
 * Lists the current user's clipped-data records in a table and hosts the dialog used to edit them.
 * Each row has three actions. Detail calls a page-level Details script function with the row's
 * JavaScript-encoded Url. Edit calls EditClippedData(id), which fetches the record, stores it in
 * EditClippedDataModel and opens the EditClippedDataPopUp dialog through CT.CePp. Delete calls
 * DeleteClippedData(id), which on success reloads the shared ClippedDataState service for
 * AuthContext.UserId and asks it to show the data again. The dialog markup, with an
 * EditClippedData child bound to EditClippedDataModel, is always in the render tree, and script
 * opens and closes it by id.
 */
using CalteMex.Components.Base;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.OtherPages
{
    public class ListClippedData : BasePage
    {
        /// <summary>
        /// Shared by the Detail, Edit and Delete links of every row.
        /// </summary>
        private const string ActionLinkCss = "CrBdTe80Lt BrRs8 PgTpBm3 PgLtRt6 BxSwCrGy FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string CellCss = "Pg10 Br1 CrBrTe90Lt";

        [Inject]
        IJSRuntime JS { get; set; }

        [Inject]
        UserClippedDataService ClippedDataState { get; set; }

        [Parameter]
        public List<PelmeNia.OtherMethods.CsUserClippedData> ClippedDataModel { get; set; } = new();
        /// <summary>
        /// Starts as an empty record, so the dialog already holds an EditClippedData form before
        /// any Edit click. The fetched record replaces it.
        /// </summary>
        private PelmeNia.OtherMethods.CsUserClippedData EditClippedDataModel { get; set; } = new PelmeNia.OtherMethods.CsUserClippedData();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            const string heading = "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-DetailLine\"></i>\r\n        Your Clipped Data\r\n    </h3>\r\n    ";
            const string tableHead = "<thead class=\"CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp\" style=\"z-index:999\"><tr class=\"Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt\"><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\"> Functionalities </th>\r\n                        <th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\"> Title </th>\r\n                        <th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\"> Remarks </th></tr></thead>\r\n\r\n                ";
            const string closeButton = "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'EditClippedDataPopUp',});\"> &times;</span>\r\n    \r\n    ";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 CrBrTe Pg10 BrRs15");
            builder.AddMarkupContent(2, heading);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "Fx100 Pg3");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "OwAo HtMx63vh");
            builder.AddAttribute(7, "style", "width:100%;");
            builder.OpenElement(8, "table");
            builder.AddAttribute(9, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd");
            builder.AddAttribute(10, "id", "TeUT");
            builder.AddMarkupContent(11, tableHead);

            builder.OpenElement(12, "tbody");
            builder.AddAttribute(13, "class", "VrAnTp");
            // Every iteration reuses sequence numbers 14 to 42. With no key set, rows are matched
            // by position when the list changes.
            foreach (var item in ClippedDataModel)
            {
                var detailUrl = JavaScriptEncoder.Default.Encode(item.Url ?? string.Empty);

                builder.OpenElement(14, "tr");
                builder.AddAttribute(15, "class", "Wh100p");

                builder.OpenElement(16, "td");
                builder.AddAttribute(17, "class", CellCss);

                builder.OpenElement(18, "a");
                builder.AddAttribute(19, "class", ActionLinkCss);
                // This is a plain string attribute, so the browser runs it as inline script, and
                // the Details function has to be defined globally on the page.
                builder.AddAttribute(20, "onclick", $"Details('{detailUrl}')");
                builder.AddAttribute(21, "data-toggle", "tooltip");
                builder.AddAttribute(22, "data-placement", "bottom");
                builder.AddAttribute(23, "title", "Detail");
                builder.AddMarkupContent(24, "<i class=\"CT-DetailLine FtWt800\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n\r\n                                ");

                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "class", ActionLinkCss);
                // The lambda captures the foreach variable item. Each iteration has its own copy,
                // so each row's Edit and Delete links pass that row's Id.
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditClippedData(item.Id)));
                builder.AddMarkupContent(29, "<i class=\"CT-EditFileLine FtWt800\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(30, "\r\n\r\n                                ");

                builder.OpenElement(31, "a");
                builder.AddAttribute(32, "class", ActionLinkCss);
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteClippedData(item.Id)));
                builder.AddMarkupContent(34, "<i class=\"CT-DeletePageSolid\"></i>");
                builder.CloseElement();

                builder.CloseElement();
                builder.AddMarkupContent(35, "\r\n\r\n                            ");

                builder.OpenElement(36, "td");
                builder.AddAttribute(37, "class", CellCss);
                builder.AddContent(38, item.Title);
                builder.CloseElement();
                builder.AddMarkupContent(39, "\r\n\r\n                            ");

                builder.OpenElement(40, "td");
                builder.AddAttribute(41, "class", CellCss);
                builder.AddContent(42, item.Remarks);
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n\r\n\r\n\r\n");

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "id", "EditClippedDataPopUp");
            builder.AddAttribute(46, "class", "ModalCT DyNe");
            builder.AddAttribute(47, "style", "z-index:2000000000;");
            builder.AddMarkupContent(48, closeButton);

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "PgTp15 PgBm20");
            builder.AddAttribute(51, "id", "DetailShowDv");
            // EditClippedDataModel starts non-null, so the Loading text appears only after a
            // successful fetch whose JSON deserialized to null.
            if (EditClippedDataModel is not null)
            {
                builder.OpenComponent<EditClippedData>(52);
                // After an Edit fetch, a new instance is passed here, and the child form
                // re-renders with that record as its Model.
                builder.AddComponentParameter(53, nameof(CalteMex.Components.OtherPages.EditClippedData.Model), EditClippedDataModel);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(54, "<h3>Loading...</h3>");
            }
            builder.CloseElement();

            builder.AddMarkupContent(55, "\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Sends the delete as a GET to UserClip/DeleteClippedData/{id}. With ResponseHeadersRead
        /// the call completes once the headers arrive, and only the status code is checked. On
        /// success it shows the success popup, reloads the data, hides the loader and re-renders;
        /// on failure it shows PopUpError.
        /// </summary>
        private async Task DeleteClippedData(string id)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var httpClient = await ApiFactory.CreateClient("APIComp");

            var response = await httpClient.GetAsync($"UserClip/DeleteClippedData/{id}", HttpCompletionOption.ResponseHeadersRead);
            await response.Content.ReadAsStreamAsync();


            if (response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
                // LoadAsync is awaited before ShowClippedData, so the data that is shown comes
                // from a reload made after the server accepted the delete.
                await ClippedDataState.LoadAsync(AuthContext.UserId);
                await ClippedDataState.ShowClippedData(AuthContext.UserId);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Fetches one record from UserClip/EditClippedData/{id} and deserializes it from the
        /// response stream. On success it stores the record as EditClippedDataModel, opens the
        /// dialog and re-renders; a failed status shows PopUpError instead.
        /// </summary>
        private async Task EditClippedData(string id)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var httpClient = await ApiFactory.CreateClient("APIComp");

            var response = await httpClient.GetAsync($"UserClip/EditClippedData/{id}");
            var resultsStream = await response.Content.ReadAsStreamAsync();


            if (response.IsSuccessStatusCode)
            {
                // Configure options for deserialization
                var options = new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true,
                };

                var propertyData = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.CsUserClippedData>(resultsStream, options);
                EditClippedDataModel = propertyData;
                await ShowEditClippedDataPopup();
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Opens the dialog by calling CT.CePp with the dialog's id, an index of 0 and the
        /// container CSS classes, then hides the loader that EditClippedData showed. The anonymous
        /// object is serialized to JSON, so the script receives the property names id, index and
        /// csscontainername.css as written.
        /// </summary>
        private async Task ShowEditClippedDataPopup()
        {
            var popUpForm = new
            {
                id = "EditClippedDataPopUp",
                index = 0,
                csscontainername = new
                {
                    css = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
                },

            };

            await JS.InvokeVoidAsync("CT.CePp", popUpForm);
            await JS.InvokeVoidAsync("HideLoader");
        }
    }
}
