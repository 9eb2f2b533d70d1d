using CalteMex.Components.Base;
using CalteMex.Components.OtherPages;
using CalteMex.Services;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;

namespace CalteMex.Components.Layout
{
    /// <summary>
    /// Top bar: the user's clipped (starred) rows and exported CSV files, each opening its list below the bar.
    /// Both lists reload when their service says they changed.
    /// </summary>
    public class TopNavMenu : BasePage, IDisposable
    {
        [Inject] private UserClippedDataService ClippedDataState { get; set; } = default!;
        [Inject] private UserCsvStateService CsvState { get; set; } = default!;

        private List<CsUserDownloadFile> CsvFiles = new();
        private string OpenPanel;

        protected override void OnInitialized()
        {
            ClippedDataState.OnChange += OnClipsChanged;
            CsvState.OnChange += OnCsvChanged;
            base.OnInitialized();
        }

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            if (!IsAuthenticated) return;
            InvokeAsync(async () =>
            {
                await ClippedDataState.LoadAsync(UserId);
                await LoadCsvFilesAsync();
            });
        }

        private void OnClipsChanged() => InvokeAsync(StateHasChanged);

        private void OnCsvChanged() => InvokeAsync(LoadCsvFilesAsync);

        private async Task LoadCsvFilesAsync()
        {
            var client = await ApiFactory.CreateClient("APIImageNFile");
            var response = await client.GetAsync($"CsvFileDownload/CsvFileList/{UserId}");
            if (response.IsSuccessStatusCode)
                CsvFiles = await response.Content.ReadFromJsonAsync<List<CsUserDownloadFile>>() ?? new();
            StateHasChanged();
        }

        private void Toggle(string panel) => OpenPanel = OpenPanel == panel ? null : panel;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "TpNv DyFx Gp10 FxAnIsCr FxJyCtFxEd PgTpBm5 PgLtRt10");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "id", "ClippedDataBtn");
            builder.AddAttribute(5, "class", "TePgBn BrRs5 PgTpBm3 PgLtRt8");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle("clips")));
            builder.AddMarkupContent(7, "<i class=\"CT-StarSolid\"></i> Clipped Data ");
            builder.AddContent(8, ClippedDataState.Items.Count);
            builder.CloseElement();
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "id", "CsvFilesBtn");
            builder.AddAttribute(12, "class", "TePgBn BrRs5 PgTpBm3 PgLtRt8");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle("csv")));
            builder.AddMarkupContent(14, "<i class=\"CT-ExcelSolid\"></i> Csv Files ");
            builder.AddContent(15, CsvFiles.Count);
            builder.CloseElement();
            builder.CloseElement();

            if (OpenPanel == "clips")
            {
                builder.OpenComponent<ListClippedData>(16);
                builder.AddComponentParameter(17, nameof(ListClippedData.ClippedDataModel), ClippedDataState.Items);
                builder.CloseComponent();
            }
            else if (OpenPanel == "csv")
            {
                builder.OpenComponent<ListCsvDownloadData>(18);
                builder.AddComponentParameter(19, nameof(ListCsvDownloadData.CsvFileModel), CsvFiles);
                builder.CloseComponent();
            }
        }

        public new void Dispose()
        {
            ClippedDataState.OnChange -= OnClipsChanged;
            CsvState.OnChange -= OnCsvChanged;
            base.Dispose();
        }
    }
}
