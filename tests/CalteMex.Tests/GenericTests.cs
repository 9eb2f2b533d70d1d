using System.Net.Http.Json;
using Bunit;
using CalteMex.Components.GenericPages;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: generic pages — list, create, edit, bulk, CSV and report for any model (store, itembrand, menusubcategory).
/// </summary>
public class GenericTests : AppTest
{
    public GenericTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly List<string> _selected = new();

    private NavigationManager Nav => Services.GetRequiredService<NavigationManager>();

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<List<T>> Stored<T>(string model, bool deleted = false) =>
        (await (await Pos()).GetFromJsonAsync<GenericPagedResult<T>>($"{model}/Index/C1001/0/0/{deleted}")).ListDataResult;

    private async Task<store> NewStore(string name) =>
        await (await (await Pos()).PostAsJsonAsync("store/Create", new store { Name = name, CompId = "C1001" })).Content.ReadFromJsonAsync<store>();

    private static string Tag() => Guid.NewGuid().ToString()[..6];

    private static async Task Until(Func<Task<bool>> check)
    {
        for (var i = 0; i < 100 && !await check(); i++) await Task.Delay(100);
        Assert.True(await check());
    }

    private static string Table(IRenderedComponent<Components.Routes> cut) => cut.Find("#IndexTable").TextContent;

    private static AngleSharp.Dom.IElement Row(IRenderedComponent<Components.Routes> cut, string text) =>
        cut.FindAll("#IndexTable tbody tr").First(r => r.TextContent.Contains(text));

    /// <summary>Finds and acts in one step on the renderer, so no render comes between.</summary>
    private static Task Act(IRenderedComponent<Components.Routes> cut, Action action) => cut.InvokeAsync(action);

    /// <summary>Clicks a button of a row once the list has settled (each render gives new handlers).</summary>
    private static void ClickIn(IRenderedComponent<Components.Routes> cut, string rowText, string selector) =>
        cut.WaitForAssertion(() => Row(cut, rowText).QuerySelector(selector)!.Click(), Wait);

    /// <summary>The rows the page reads as checked (getSelectedRows), changeable within a test.</summary>
    private void AnswerSelection()
    {
        JSInterop.AddInvocationHandler(new Answer<List<string>>("getSelectedRows", () => _selected.ToList()));
        JSInterop.Setup<bool>("ShowConfirmationPopUp", _ => true).SetResult(true);
    }

    private sealed class Answer<T> : JSRuntimeInvocationHandlerBase<T>
    {
        private readonly Func<T> _value;
        public Answer(string identifier, Func<T> value) : base(i => i.Identifier == identifier, false) => _value = value;
        protected override Task<T> HandleAsync(JSRuntimeInvocation invocation) => Task.FromResult(_value());
    }

    [Fact]
    public async Task List_PagesAndPageSize_ANewFilterSearchStartsAtPage1_StaysOnOtherClicks_AndResetShowsAll()
    {
        var tag = Tag();
        var cut = await SignInAndOpen("index/itembrand/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        for (var i = 1; i <= 11; i++)
            await (await Pos()).PostAsJsonAsync("itembrand/Create", new itembrand { Name = $"{tag}-{i:00}", CompId = "C1001" });
        Nav.NavigateTo("/index/itembrand/C1001");
        cut.WaitForAssertion(() => Assert.Contains($"{tag}-11", Table(cut)), Wait);

        await Act(cut, () => cut.Find("#CommonPg select").Change("10"));
        cut.WaitForAssertion(() => Assert.Equal(10, cut.FindAll("#IndexTable tbody tr").Count), Wait);
        await Act(cut, () => cut.FindAll("#CommonPg a").First(a => a.TextContent.Trim() == "2").Click());
        cut.WaitForAssertion(() => Assert.Contains($"{tag}-01", Table(cut)), Wait);

        await Act(cut, () => cut.Find("#SerachDataBtn").Click());
        await Act(cut, () => cut.Find("#SearchInputOpt").Change("Name"));
        await Act(cut, () => cut.FindAll("button").First(b => b.TextContent == "Add").Click());
        await Act(cut, () => cut.Find("#SearchInputDiv input").Change($"{tag}-11"));
        await Act(cut, () => cut.Find("#FilterSearchID").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Filter Search", cut.Find("#CommonPg").TextContent);
            Assert.Single(cut.FindAll("#IndexTable tbody tr"));
            Assert.Contains($"{tag}-11", Table(cut));
        }, Wait);

        await Act(cut, () => cut.Find("#SerachDataBtn").Click());
        await Task.Delay(300);
        Assert.Single(cut.FindAll("#IndexTable tbody tr"));

        cut.WaitForAssertion(() => cut.Find("#RefreshIndexBtn").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains($"{tag}-10", Table(cut)), Wait);
        Assert.DoesNotContain("Filter Search", cut.Find("#CommonPg").TextContent);
    }

    [Fact]
    public async Task TableAndDateSearch_ShowOnlyMatchingRows_AlsoWithTheModelNameInAnotherCase()
    {
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShFromDate").SetResult("2025-01-01");
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShToDate").SetResult("2025-01-01");
        var name = "Depot " + Tag();
        var cut = await SignInAndOpen("index/Store/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        await NewStore(name);
        Nav.NavigateTo("/index/Store/C1001");
        cut.WaitForAssertion(() => Assert.Contains(name, Table(cut)), Wait);

        await Act(cut, () => cut.Find("#IxName").Change(name.ToLower()));
        await Act(cut, () => cut.Find("#SearchRightSolidBtn").Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Table Search", cut.Find("#CommonPg").TextContent);
            Assert.Single(cut.FindAll("#IndexTable tbody tr"));
        }, Wait);
        TableSearchOffline(cut);

        await Act(cut, () => cut.Find("#SerachDataBtn").Click());
        await Act(cut, () => cut.Find("#DateSearchID").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent);
            Assert.Contains("Main Store", Table(cut));
            Assert.DoesNotContain(name, Table(cut));
        }, Wait);
    }

    [Fact]
    public async Task BinRevertAndDelete_FollowTheRules_StarAndDetailWork_AndTheDeletedTagGoesBackToTheList()
    {
        AnswerSelection();
        var tag = Tag();
        var cut = await SignInAndOpen("index/store/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        var (gone, back, kept) = (await NewStore($"Gone {tag}"), await NewStore($"Back {tag}"), await NewStore($"Kept {tag}"));
        Nav.NavigateTo("/index/store/C1001");
        cut.WaitForAssertion(() => Assert.Contains($"Kept {tag}", Table(cut)), Wait);

        _selected.Add(kept.Id);
        cut.WaitForAssertion(() => cut.Find("#BulkVerifyBtn").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Null(Row(cut, $"Kept {tag}").QuerySelector("a[id^='EditBtn']")), Wait);
        _selected.AddRange(new[] { gone.Id, back.Id });
        cut.WaitForAssertion(() => cut.Find("#BulkDeleteBtnTemp").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["ErrorMessage"], i => ((string)i.Arguments[0]).Contains("Verified")), Wait);
        Assert.DoesNotContain(await Stored<store>("store", true), s => s.Name.EndsWith(tag));

        _selected.Remove(kept.Id);
        cut.WaitForAssertion(() => cut.Find("#BulkDeleteBtnTemp").Click(), Wait);
        cut.WaitForAssertion(() => Assert.DoesNotContain($"Gone {tag}", Table(cut)), Wait);

        cut.WaitForAssertion(() => cut.Find("#DeletePBtn").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains($"Back {tag}", Table(cut)), Wait);
        ClickIn(cut, $"Gone {tag}", "a[id^='DeleteBtn']");
        cut.WaitForAssertion(() => Assert.DoesNotContain($"Gone {tag}", Table(cut)), Wait);
        ClickIn(cut, $"Back {tag}", "a[id^='RevertBtn']");
        cut.WaitForAssertion(() => Assert.DoesNotContain($"Back {tag}", Table(cut)), Wait);
        Assert.DoesNotContain(await Stored<store>("store", true), s => s.Name.EndsWith(tag));
        Assert.DoesNotContain((await Stored<store>("store")), s => s.Id == gone.Id);

        cut.WaitForAssertion(() => cut.Find("#DeletedDataList-BnID").Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains($"Back {tag}", Table(cut)), Wait);
        ClickIn(cut, $"Back {tag}", $"#StarMarkBtn-{back.Id}");
        cut.WaitForAssertion(() => Assert.NotNull(Row(cut, $"Back {tag}").QuerySelector($"#UnstarMarkBtn-{back.Id}")), Wait);
        ClickIn(cut, $"Back {tag}", "a[id^='DetailBtn']");
        cut.WaitForAssertion(() => Assert.Contains($"Back {tag}", cut.Find("#DetailTable").TextContent), Wait);
    }

    [Fact]
    public async Task CreateAndEdit_OneRow_WithRequiredAndDuplicateErrorsOnTheField()
    {
        var name = "Brand " + Tag();
        var cut = await SignInAndOpen("create/itembrand/C1001");
        cut.WaitForAssertion(() => NameInput(), Wait);
        AngleSharp.Dom.IElement NameInput() => cut.FindAll("input[placeholder='Name']").First(i => i.Closest("#TableSearchID") == null);
        void Save() => NameInput().Closest("form")!.Submit();

        await Act(cut, Save);
        cut.WaitForAssertion(() => Assert.Contains("Oops! You missed this field!", cut.Markup), Wait);
        NameInput().Input(name);
        await Act(cut, Save);
        cut.WaitForAssertion(() => Assert.Contains(name, Table(cut)), Wait);
        var brand = (await Stored<itembrand>("itembrand")).Single(b => b.Name == name);
        Assert.Equal(("C1001", "G1", false), (brand.CompId, brand.CompGroupId, brand.VerifiedStatus));

        NameInput().Input("Calte Fresh");
        await Act(cut, Save);
        cut.WaitForAssertion(() => Assert.Contains("Calte Fresh already exists.", cut.Markup), Wait);

        ClickIn(cut, name, "a[id^='EditBtn']");
        Assert.Contains($"/edit/itembrand/C1001/{brand.Id}", Nav.Uri);
        cut.WaitForAssertion(() => Assert.Equal(name, NameInput().GetAttribute("value")), Wait);
        NameInput().Input(name + " Edited");
        await Act(cut, Save);
        await Until(async () => (await Stored<itembrand>("itembrand")).Single(b => b.Id == brand.Id).Name == name + " Edited");

        await Act(cut, () => cut.FindAll("button").First(b => b.TextContent.Contains("Cancel")).Click());
        Assert.Contains("/index/itembrand/C1001", Nav.Uri);
    }

    [Fact]
    public async Task CreateForm_ListsItsDropdown_AndTakesTheAutocompletePick()
    {
        var cut = await SignInAndOpen("create/salesperson/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Main Counter", cut.Find("#UserName").Closest("form")!.QuerySelector("select")!.TextContent), Wait);
        var before = (await Stored<salesperson>("salesperson")).Count(s => s.PosId == "POS1" && s.Fk_An_AspNetUsers_FullName == "U1001");
        var form = cut.FindComponent<DynamicForm>();

        var found = await form.InvokeAsync(() => form.Instance.GenericAutoCompleteUI("APIAuthor", "Account/EmployeeAoCe?term=Ash&CompId=C1001"));
        Assert.Contains("Asha Owner", System.Text.Json.JsonSerializer.Serialize(found));
        await form.InvokeAsync(() => form.Instance.OnAutoCompleteSelected(new("UserName", "Asha Owner", "Fk_An_AspNetUsers_FullName", "U1001")));
        await Act(cut, () => cut.Find("#UserName").Closest("form")!.QuerySelector("select")!.Change("POS1"));
        await Act(cut, () => cut.Find("#UserName").Closest("form")!.Submit());

        await Until(async () => (await Stored<salesperson>("salesperson")).Count(s => s.PosId == "POS1" && s.Fk_An_AspNetUsers_FullName == "U1001") == before + 1);
    }

    [Fact]
    public async Task BulkCreateAndEdit_AddPasteAndSaveRows_ThenEditTheSelectedOnes()
    {
        AnswerSelection();
        var tag = Tag();
        var cut = await SignInAndOpen("createbulk/store/C1001");
        cut.WaitForAssertion(() => cut.Find("#Name_0"), Wait);

        await Act(cut, () => cut.Find("#AddFormRow").Click());
        await Act(cut, () => cut.Find("#Name_0").Change($"Row A {tag}"));
        await Act(cut, () => cut.Find("#Name_1").Change($"Row B {tag}"));
        var form = cut.FindComponent<DynamicBulkForm>();
        await form.InvokeAsync(() => form.Instance.PasteRowsFromExcel(new() { new() { $"Row A {tag}" }, new() { $"Row B {tag}" }, new() { $"Row C {tag}", "Biz", "pasted" } }));
        await Act(cut, () => cut.Find("#CreateEditBulkForm").Submit());

        cut.WaitForAssertion(() => Assert.Contains("/index/store/C1001", Nav.Uri), Wait);
        var rows = (await Stored<store>("store")).Where(s => s.Name.EndsWith(tag)).ToList();
        Assert.Equal(3, rows.Count);
        Assert.Equal("pasted", rows.Single(s => s.Name == $"Row C {tag}").Remarks);

        cut.WaitForAssertion(() => Assert.Contains($"Row C {tag}", Table(cut)), Wait);
        _selected.AddRange(rows.Take(2).Select(r => r.Id));
        cut.WaitForAssertion(() => cut.Find("#BulkEditBtn").Click(), Wait);
        Assert.Contains($"/editbulk/store/C1001?ids={string.Join(",", _selected)}", Nav.Uri);
        cut.WaitForAssertion(() => Assert.Equal(rows[0].Name, cut.Find("#Name_0").GetAttribute("value")), Wait);
        Assert.Empty(cut.FindAll("#AddFormRow"));
        await Act(cut, () => cut.Find("#Name_1").Change($"Row E {tag}"));
        await Act(cut, () => cut.Find("#CreateEditBulkForm").Submit());

        cut.WaitForAssertion(() => Assert.Contains("/index/store/C1001", Nav.Uri), Wait);
        Assert.Equal($"Row E {tag}", (await Stored<store>("store")).Single(s => s.Id == rows[1].Id).Name);
    }

    [Fact]
    public async Task BulkForm_ReloadsADependentDropdown_AndRefusesARowWithoutItsRequiredName()
    {
        var cut = await SignInAndOpen("createbulk/menusubcategory/C1001");
        cut.WaitForAssertion(() => Assert.Contains("All Day Menu", cut.Find("#Fk_Menu_Name_0").TextContent), Wait);
        Assert.DoesNotContain("Hot Drinks", cut.Find("#Fk_MenuCategory_Name_0").TextContent);

        await Act(cut, () => cut.Find("#Fk_Menu_Name_0").Change("MN1"));
        cut.WaitForAssertion(() => Assert.Contains("Hot Drinks", cut.Find("#Fk_MenuCategory_Name_0").TextContent), Wait);

        await Act(cut, () => cut.Find("#CreateEditBulkForm").Submit());
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["ErrorMessage"], i => ((string)i.Arguments[0]).StartsWith("Row 1:")), Wait);
        Assert.Contains("/createbulk/", Nav.Uri);
    }

    [Fact]
    public async Task Csv_DownloadsTheTemplate_UploadAddsRowsAndShowsDuplicates_AndExportsAllAsAKeptFile()
    {
        var name = "Csv " + Tag();
        var cut = await SignInAndOpen("index/itembrand/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Calte Fresh", cut.Markup), Wait);

        await Act(cut, () => cut.FindAll("#UploadCsvView button").First(b => b.TextContent.Contains("Download")).Click());
        var template = JSInterop.Invocations["downloadFile"].Single().Arguments;
        Assert.Equal("itembrandTemplate.csv", template[0]);
        Assert.StartsWith("Name (Words-Required", System.Text.Encoding.UTF8.GetString((byte[])template[2]));

        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(
            $"Name (Words-Required-StringLength:450),Remarks (Words-StringLength:450)\n{name},from csv\nCalte Fresh,again\n", "brands.csv"));
        await Act(cut, () => cut.FindAll("#UploadCsvView button").First(b => b.TextContent.Contains("Upload")).Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("1 entries are Duplicate!", cut.Find("#DuplicationPopUp").TextContent);
            Assert.Contains("Calte Fresh", cut.Find("#DupDataTable").TextContent);
            Assert.Contains(name, Table(cut));
        }, Wait);
        Assert.Equal("from csv", (await Stored<itembrand>("itembrand")).Single(b => b.Name == name).Remarks);

        await Act(cut, () => cut.Find("#AllDownloadExcelBtn").Click());
        cut.WaitForAssertion(() => Assert.Single(JSInterop.Invocations["downloadFileFromUrl"]), Wait);
        var url = (string)JSInterop.Invocations["downloadFileFromUrl"].Single().Arguments[0];
        Assert.StartsWith(APIImageNFilePath.ImagePath() + "/Images/CsvFiles/itembrand_", url);
        var files = await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIImageNFile");
        var csv = await files.GetStringAsync("Images/CsvFiles/" + url[(url.LastIndexOf('/') + 1)..]);
        Assert.Contains(name, csv);
        Assert.Contains("Mex Foods", csv);
    }

    [Fact]
    public async Task Report_CountsEntriesPerUserAndDate_InChartsAndTables()
    {
        var cut = await SignInAndOpen("index/itembrand/C1001");
        await (await Pos()).PostAsJsonAsync("itembrand/Create", new itembrand { Name = "Report " + Tag(), CompId = "C1001" });
        cut.WaitForAssertion(() => cut.Find("#ReportBtn").Click(), Wait);
        Assert.Contains("/tablereport/itembrand/C1001", Nav.Uri);
        Nav.NavigateTo("/tablereport/itembrand/C1001/PA1");

        cut.WaitForAssertion(() =>
        {
            var tables = cut.FindAll("#TabReportCt1 table");
            Assert.Contains("Asha Owner", tables[0].QuerySelector("thead")!.TextContent);
            var first = tables[0].QuerySelectorAll("tbody tr")[0].QuerySelectorAll("td").Select(td => td.TextContent.Trim());
            Assert.Equal(new[] { "01,Jan,2025", "2" }, first);
            Assert.Contains(DateTime.Today.ToString("dd,MMM,yyyy"), tables[1].TextContent);
            Assert.Contains("01,Jan,2025", cut.FindAll("h4").First(h => h.TextContent.Contains("Dates")).TextContent);
        }, Wait);
        cut.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["initReportCharts"]), Wait);
        var chart = JSInterop.Invocations["initReportCharts"].Last().Arguments;
        var totals = (List<int>)chart[2];
        Assert.Equal(2, totals[0]);
        Assert.Equal(((List<string>)chart[0]).Count, totals.Count);
    }
}
