/*
 * Renders a popup that lists duplicate rows in an HTML table. The table has a heading naming the
 * row type and the row count, and a button that calls the browser function DownloadCsv on that
 * table. OnParametersSet prepares the state that BuildRenderTree reads: it takes the runtime type
 * of the first Data item, turns its name into a readable label, and keeps that type's public
 * properties minus a fixed exclusion list. BuildRenderTree then uses those properties as columns
 * and reads every cell of each row by reflection.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace CalteMex.Components.GenericPages
{
    public class CsvDuplicatePopup : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }

        [Parameter]
        public List<object>? Data { get; set; }

        /// <summary>
        /// Set from the runtime type of the first Data item and replaced only when a non-empty Data
        /// arrives, so a later null or empty Data leaves the earlier type and columns in place.
        /// </summary>
        private Type? modelType;
        private List<PropertyInfo>? properties;
        private string formattedClassName = "";
        [Parameter]
        public List<object>? Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Shows the error message while Data is null or until OnParametersSet has found a row
            // type, which happens only when Data has at least one item.
            if (modelType == null || properties == null || Data == null)
            {
                __builder.AddMarkupContent(0, "<div class=\"BrBm2 CrBrGy90Lt PgTp5 PgBm5 DyFx FxJyCtCr FxAnIsCr\"><h3 class=\"FtSe25\">Oops! Something went Wrong!</h3></div>\r\n    ");
                __builder.AddMarkupContent(1, "<div class=\"BrBm2 CrBrGy90Lt PgTp5 PgBm5\"><p class=\"FtSe20 TtAnCr\">Try Again!</p></div>");
                return;
            }

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "BrBm2 CrBrGy90Lt PgTp5 PgBm5 DyFx FxJyCtCr FxAnIsCr");
            __builder.OpenElement(4, "h3");
            __builder.AddAttribute(5, "class", "FtSe25");
            __builder.AddContent(6, formattedClassName);
            __builder.AddContent(7, " ");
            __builder.AddContent(8, Data.Count());
            __builder.AddContent(9, " entries are Duplicate!");
            __builder.CloseElement();
            __builder.AddMarkupContent(10, "\r\n\r\n        ");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            // The handler is added as a plain string attribute, so the browser runs it as script
            // rather than as a .NET callback. For a label of "Item Group" it becomes
            // DownloadCsv('Item Group-DuplicateData','DupDataTable'), and the second argument must
            // match the table id set below.
            __builder.AddAttribute(13, "onclick", "DownloadCsv('" + formattedClassName + "-DuplicateData','DupDataTable')");
            __builder.AddMarkupContent(14, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "class", "BrBm2 CrBrGy90Lt PgTp5 PgBm5");
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "OwXAo OwYHn HtMx50vh Mm:HtMx50vh Le:HtMx55vh Sl:HtMx45vh");
            __builder.OpenElement(21, "table");
            __builder.AddAttribute(22, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd");
            __builder.AddAttribute(23, "id", "DupDataTable");

            __builder.OpenElement(24, "thead");
            __builder.AddAttribute(25, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            __builder.AddAttribute(26, "style", "z-index:1000");
            __builder.OpenElement(27, "tr");
            __builder.AddAttribute(28, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe95Lt");
            // One header cell per kept property, in the order GetProperties returned them; the
            // body loop below walks the same list, so cells line up with headers.
            foreach (var property in properties)
            {
                __builder.OpenElement(29, "th");
                __builder.AddAttribute(30, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                __builder.AddAttribute(31, "style", "position:relative;");
                __builder.AddContent(32, property.Name);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(33, "\r\n\r\n                    ");

            __builder.OpenElement(34, "tbody");
            __builder.AddAttribute(35, "class", "VrAnTp");
            foreach (var item in Data)
            {
                __builder.OpenElement(36, "tr");
                __builder.AddAttribute(37, "class", "Wh100p");
                foreach (var property in properties)
                {
                    // Every row must be of a type that declares these properties, since
                    // PropertyInfo.GetValue throws when the target is of an unrelated type; a null
                    // value renders as an empty cell.
                    var value = property.GetValue(item);
                    __builder.OpenElement(38, "td");
                    __builder.AddAttribute(39, "class", "Pg10 Br1 CrBrTe90Lt");
                    __builder.AddAttribute(40, "style", "position:relative;");
                    // DateTime values show the day, full month name, year and a 12-hour time with
                    // an AM/PM designator; other values use their own ToString.
                    __builder.AddContent(41, value is DateTime date
                        ? date.ToString("dd MMMM, yyyy hh:mm tt")
                        : value?.ToString());
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Returning here keeps the error view up on the first render, because modelType and
            // properties stay null.
            if (Data == null || !Data.Any())
                return;

            modelType = Data.First().GetType();
            string className = modelType?.Name ?? "";
            // Only a leading "Cs" is removed, case-sensitively: "CsItemGroup" becomes "ItemGroup".
            if (className.StartsWith("Cs"))
            {
                className = className.Substring(2);
            }
            // \B[A-Z] matches a capital that is not at the start of a word, so a space goes before
            // each inner capital: "ItemGroup" becomes "Item Group", and "ABC" becomes "A B C".
            formattedClassName = Regex.Replace(className, @"(\B[A-Z])", " $1");


            var propertiesList = modelType.GetProperties();


            // Properties with exactly these names are left out of the table columns.
            var exclude = new[]
            {
    "Id", "RowVersion", "Label", "GlobalStatus", "SelectStatus", "VerifiedStatus",
    "VerifiedOn", "VerifiedBy", "ActiveStatus", "ActivatedOn", "ActivatedBy",
    "CreatedOn", "CreatedBy", "ModifiedOn", "ModifiedBy", "ModificationFrequency","CompId", "CompGroupId"
};

            properties = propertiesList
                .Where(p => !exclude.Contains(p.Name))
                .ToList();
        }



    }
}
