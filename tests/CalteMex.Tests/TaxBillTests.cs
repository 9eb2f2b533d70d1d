using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using CalteMex.Components;
using CalteMex.Components.PosSetupPages.BillSetting;
using CalteMex.Components.PosSetupPages.Tax;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: POS setup — taxes (list, create, edit) and bill settings (list, edit).
/// </summary>
public class TaxBillTests : AppTest
{
    public TaxBillTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>Signs in on the apps hub, then goes to the page the way a menu link does.</summary>
    private async Task<IRenderedComponent<Routes>> OpenPage(string page)
    {
        var cut = await SignInAndOpen();
        Services.GetRequiredService<NavigationManager>().NavigateTo(page);
        return cut;
    }

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<List<T>> Stored<T>(string model) =>
        (await (await Pos()).GetFromJsonAsync<GenericPagedResult<T>>($"{model}/Index/C1001/0/0/false")).ListDataResult;

    private async Task<itemtax> NewTax(string name) =>
        await (await (await Pos()).PostAsJsonAsync("itemtax/Create", new itemtax { Name = name, CompId = "C1001" }))
            .Content.ReadFromJsonAsync<itemtax>();

    private static async Task Until(Func<Task<bool>> check)
    {
        for (var i = 0; i < 100 && !await check(); i++) await Task.Delay(100);
        Assert.True(await check());
    }

    /// <summary>Fires an event on the current markup (again if a render replaced it meanwhile).</summary>
    private static void Act<T>(IRenderedComponent<T> cut, Action act) where T : IComponent => cut.WaitForAssertion(act, Wait);

    private static void Submit<T>(IRenderedComponent<T> cut, string fieldId) where T : IComponent =>
        Act(cut, () => cut.Find($"#{fieldId}").Closest("form")!.Submit());

    [Fact]
    public async Task TaxList_ShowsTheTaxes_DateSearchAndItsResetHold_AndAddOpensTheCreatePage()
    {
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShFromDate").SetResult("2025-01-01");
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShToDate").SetResult("2025-01-01");
        var cut = await OpenPage("/indextax/itemtax/C1001");
        await NewTax("Cess Today");
        cut.WaitForAssertion(() => Assert.Contains("GST 18%", cut.Find("#IndexTable").TextContent), Wait);
        await Task.Delay(500); // both of the page's first loads are in before the user searches

        Act(cut, () => cut.Find("#SerachDataBtn").Click());
        Act(cut, () => cut.Find("#DateSearchID").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent);
            Assert.Contains("GST 18%", cut.Find("#IndexTable").TextContent);
            Assert.DoesNotContain("Cess Today", cut.Find("#IndexTable").TextContent);
        }, Wait);

        // The search tag goes back to the whole list, which stays when the page renders again.
        Act(cut, () => cut.Find("button[id$='-BnID']").Click());
        cut.WaitForAssertion(() => Assert.Contains("Cess Today", cut.Find("#IndexTable").TextContent), Wait);
        Act(cut, () => cut.Find("#SerachDataBtn").Click());
        await Task.Delay(500);
        Assert.Contains("Cess Today", cut.Find("#IndexTable").TextContent);

        Act(cut, () => cut.Find("#CreateBtn").Click());
        cut.WaitForAssertion(() => Assert.Contains("/createtax/itemtax/C1001", Uri), Wait);
    }

    [Fact]
    public async Task CreateTax_SavesNameAndPercent_AndTheListBesideShowsIt()
    {
        var cut = await OpenPage("/createtax/itemtax/C1001");
        cut.WaitForAssertion(() => Assert.Contains("GST 5%", cut.Find("#IndexTable").TextContent), Wait);

        Act(cut, () => cut.Find("#Name").Change("Cess 3"));
        Act(cut, () => cut.Find("#TaxPercent").Change("3"));
        Submit(cut, "Name");

        cut.WaitForAssertion(() => Assert.Contains("Cess 3", cut.Find("#IndexTable").TextContent), Wait);
        await Until(async () => (await Stored<itemtax>("itemtax")).Any(t => t is { Name: "Cess 3", TaxPercent: 3 }));
        cut.WaitForAssertion(() => Assert.Null(cut.Find("#Name").GetAttribute("value")), Wait);
    }

    [Fact]
    public async Task EditTax_FromTheListsEdit_LoadsTheRecordAndSavesIt()
    {
        var cut = await SignInAndOpen();
        var tax = await NewTax("Cess Edit");
        Services.GetRequiredService<NavigationManager>().NavigateTo("/indextax/itemtax/C1001");
        Act(cut, () => cut.FindAll("#IndexTable tbody tr").First(r => r.TextContent.Contains("Cess Edit"))
            .QuerySelector("a[id^='EditBtn']")!.Click());
        cut.WaitForAssertion(() => Assert.Contains($"/edittax/itemtax/C1001/{tax.Id}", Uri), Wait);

        cut.WaitForAssertion(() => Assert.Equal("Cess Edit", cut.Find("#Name").GetAttribute("value")), Wait);
        Act(cut, () => cut.Find("#Name").Change("Cess Edited"));
        Act(cut, () => cut.Find("#TaxPercent").Change("4"));
        Submit(cut, "Name");

        await Until(async () => (await Stored<itemtax>("itemtax")).Single(t => t.Id == tax.Id) is { Name: "Cess Edited", TaxPercent: 4 });
    }

    [Fact]
    public async Task BillSettingList_ShowsThePosSetting_AFilterSearchWorks_AndEditOpensItsPage()
    {
        var cut = await OpenPage("/indexbillsetting/billsetting/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable input[value='BS1']"), Wait);

        Act(cut, () => cut.Find("#SerachDataBtn").Click());
        Act(cut, () => cut.Find("#SearchInputOpt").Change("ShowRetailBilling"));
        Act(cut, () => cut.FindAll("button").First(b => b.TextContent == "Add").Click());
        Act(cut, () => cut.Find("#SearchInputDiv input[type=checkbox]").Change(true));
        Act(cut, () => cut.Find("#FilterSearchID").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Filter Search", cut.Find("#CommonPg").TextContent);
            cut.Find("#IndexTable input[value='BS1']");
        }, Wait);
        // The result stays when the page renders again (here: the search opened once more).
        Act(cut, () => cut.Find("#SerachDataBtn").Click());
        await Task.Delay(500);
        Assert.Contains("Filter Search", cut.Find("#CommonPg").TextContent);

        Act(cut, () => cut.Find("#IndexTable input[value='BS1']").Closest("tr")!.QuerySelector("a[id^='EditBtn']")!.Click());
        cut.WaitForAssertion(() => Assert.Contains("/editbillsetting/billsetting/C1001/BS1", Uri), Wait);
    }

    [Fact]
    public async Task EditBillSetting_ListsThePosFormats_AndSavedValuesComeBackOnTheNextOpen()
    {
        var cut = await OpenPage("/editbillsetting/billsetting/C1001/BS1");
        var original = (await Stored<billsetting>("billsetting")).Single(b => b.Id == "BS1");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Thermal 80mm", cut.Find("#EstimateBillFormatThin").TextContent);
            Assert.Contains("A4 Standard", cut.Find("#EstimateBillFormatA4").TextContent);
        }, Wait);

        Act(cut, () => cut.Find("#ShowItemFlavour").Change(true));
        Act(cut, () => cut.Find("#EstimateBillFormatThin").Change("ITF1"));
        Act(cut, () => cut.Find("#MinItemPreparationTime").Change("15"));
        Submit(cut, "MinItemPreparationTime");
        await Until(async () => (await Stored<billsetting>("billsetting")).Single(b => b.Id == "BS1").MinItemPreparationTime == 15);

        var nav = Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/indexbillsetting/billsetting/C1001");
        nav.NavigateTo("/editbillsetting/billsetting/C1001/BS1");
        cut.WaitForAssertion(() =>
        {
            Assert.Equal("15", cut.Find("#MinItemPreparationTime").GetAttribute("value"));
            Assert.True(cut.Find("#ShowItemFlavour").HasAttribute("checked"));
            Assert.Equal("ITF1", cut.Find("#EstimateBillFormatThin").GetAttribute("value"));
        }, Wait);

        // Other areas read this POS's settings: put them back.
        Assert.True((await (await Pos()).PostAsJsonAsync("billsetting/Edit", original)).IsSuccessStatusCode);
    }

    [Fact]
    public async Task GstBreakToggle_ShowsTheTwoParts_AndTurningItOffClearsThem()
    {
        var cut = await OpenPage("/createtax/itemtax/C1001");
        cut.WaitForAssertion(() => cut.Find("#Name"), Wait);
        IElement GstBreak() => cut.FindAll("label").First(l => l.TextContent.Contains("Apply_Gst_Break_Status")).PreviousElementSibling!;
        Assert.Empty(cut.FindAll("#Tax1"));

        Act(cut, () => GstBreak().Change(true));
        Act(cut, () => cut.Find("#Tax1").Change("CGST"));
        Act(cut, () => cut.Find("#Tax1Percentage").Change("1.5"));
        var model = cut.FindComponent<PCreateOrEditTax>().Instance.Model;
        cut.WaitForAssertion(() => Assert.Equal(("CGST", 1.5m), (model.Tax1, model.Tax1Percentage)), Wait);

        Act(cut, () => GstBreak().Change(false));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#Tax1")), Wait);
        Assert.Equal(("", 0m, "", 0m), (model.Tax1, model.Tax1Percentage, model.Tax2, model.Tax2Percentage));
    }

    [Fact]
    public async Task DuplicateTaxName_IsRefusedOnTheNameField_UntilChanged()
    {
        var cut = await OpenPage("/createtax/itemtax/C1001");
        cut.WaitForAssertion(() => Assert.Contains("GST 18%", cut.Find("#IndexTable").TextContent), Wait);
        var before = (await Stored<itemtax>("itemtax")).Count;

        Act(cut, () => cut.Find("#Name").Change("GST 18%"));
        Submit(cut, "Name");

        cut.WaitForAssertion(() => Assert.Contains("GST 18% already exists.",
            cut.Find("#Name").ParentElement!.ParentElement!.QuerySelector(".validation-message")!.TextContent), Wait);
        Assert.Equal(before, (await Stored<itemtax>("itemtax")).Count);

        // The refusal holds until the next save: a new name is saved.
        Act(cut, () => cut.Find("#Name").Change("GST 18% (services)"));
        Submit(cut, "Name");
        await Until(async () => (await Stored<itemtax>("itemtax")).Any(t => t.Name == "GST 18% (services)"));
    }
}
