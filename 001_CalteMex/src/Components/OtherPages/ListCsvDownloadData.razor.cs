/*
 * Renders a table of downloadable CSV files from the CsvFileModel parameter, with one row per
 * file. Each row holds a download link and the file name. The link's onclick is inline script that
 * calls a page-level DownloadCsvFile function with the JavaScript-encoded FileUrl, so a click runs
 * in the browser and not through a component event handler.
 */
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace CalteMex.Components.OtherPages
{
    public class ListCsvDownloadData : ComponentBase
    {
        [Inject]
        IJSRuntime JS { get; set; }

        [Parameter]
        public List<CsUserDownloadFile> CsvFileModel { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            const string heading = "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-DetailLine\"></i>\r\n        Your Csv Files\r\n    </h3>\r\n    ";
            const string tableHead = "<thead class=\"CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp\" style=\"z-index:999\"><tr class=\"Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt\"><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\"> Download Button </th>\r\n                        <th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\"> FileName </th></tr></thead>\r\n\r\n                ";
            const string cellCss = "Pg10 Br1 CrBrTe90Lt";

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
            // Every row reuses sequence numbers 14 to 25. With no key set, rows are matched by
            // position when the list changes.
            foreach (var file in CsvFileModel)
            {
                builder.OpenElement(14, "tr");
                builder.AddAttribute(15, "class", "Wh100p");

                builder.OpenElement(16, "td");
                builder.AddAttribute(17, "class", cellCss);
                builder.OpenElement(18, "a");
                builder.AddAttribute(19, "class", "CrBdTe80Lt BrRs8 PgTpBm3 PgLtRt6 BxSwCrGy FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                // FileUrl is JavaScript-string encoded, and null becomes empty, because it sits
                // inside a single-quoted argument of inline script. A quote or backslash in the
                // URL therefore cannot end the literal early.
                builder.AddAttribute(20, "onclick", $"DownloadCsvFile('{JavaScriptEncoder.Default.Encode(file.FileUrl ?? string.Empty)}')");
                builder.AddMarkupContent(21, "<i class=\"CT-ExcelDownloadLine FtWt800\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(22, "\r\n\r\n                            ");

                builder.OpenElement(23, "td");
                builder.AddAttribute(24, "class", cellCss);
                // AddContent renders the file name as text, so any markup characters in it are
                // shown and not parsed.
                builder.AddContent(25, file.FileName);
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Calls the page's downloadFileFromUrl script function with the given url and completes
        /// when that JS call returns.
        /// </summary>
        private async Task DownloadCsv(string url)
        {
            await JS.InvokeVoidAsync("downloadFileFromUrl", url);
        }
    }
}
