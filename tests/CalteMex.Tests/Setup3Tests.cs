using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using CalteMex.Components.PosSetupPages.InvoiceThermalFormat;
using CalteMex.Components.PosSetupPages.InvoiveA4Format;
using CalteMex.Components.PosSetupPages.Pos;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: POS setup — points of sale, thermal and A4 invoice formats (lists, create, edit).
/// </summary>
public class Setup3Tests : AppTest
{
    public Setup3Tests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private async Task<HttpClient> Http(string api = "APIPos") => await Services.GetRequiredService<IApiPathFactory>().CreateClient(api);

    private async Task<List<T>> Stored<T>(string model, bool deleted = false) =>
        (await (await Http()).GetFromJsonAsync<GenericPagedResult<T>>($"{model}/Index/C1001/0/0/{deleted}")).ListDataResult;

    private async Task<T> Create<T>(string model, T row) =>
        await (await (await Http()).PostAsJsonAsync($"{model}/Create", row)).Content.ReadFromJsonAsync<T>();

    private static pos NewPos(string name) => new()
    {
        Name = name, EmailAddress = "a@b.c", Phone = "555", InvInitial = "X", Address = "1 Road", FinancialYearStartMonth = 4, CompId = "C1001"
    };

    /// <summary>Signs in (the API calls need the token), then opens the page.</summary>
    private async Task<IRenderedComponent<CalteMex.Components.Routes>> SignInThen(Func<Task<string>> prepare)
    {
        var cut = await SignInAndOpen();
        Services.GetRequiredService<NavigationManager>().NavigateTo("/" + await prepare());
        return cut;
    }

    private static IElement Row<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("#IndexTable tbody tr").First(r => r.TextContent.Contains(text));

    /// <summary>Finds and acts in one step on the renderer, so no render can come in between.</summary>
    private static void On<T>(IRenderedComponent<T> cut, string css, Action<IElement> act) where T : IComponent =>
        cut.InvokeAsync(() => act(cut.Find(css))).GetAwaiter().GetResult();

    private static void FillPos<T>(IRenderedComponent<T> cut, string name) where T : IComponent
    {
        foreach (var (id, value) in new[] { ("Name", name), ("Phone", "5550101"), ("EmailAddress", "back@calte.mex"), ("InvInitial", "BC"), ("FinancialYearStartMonth", "4"), ("Address", "2 MG Road") })
            On(cut, "#" + id, e => e.Change(value));
    }

    private static void Submit<T>(IRenderedComponent<T> cut, string fieldId) where T : IComponent =>
        cut.WaitForAssertion(() => cut.Find($"#{fieldId}").Closest("form")!.Submit(), Wait);

    /// <summary>Waits until the stand-in holds what the check looks for.</summary>
    private static async Task<T> Until<T>(Func<Task<T>> read, Func<T, bool> check)
    {
        var value = await read();
        for (var i = 0; i < 100 && !check(value); i++) { await Task.Delay(100); value = await read(); }
        Assert.True(check(value));
        return value;
    }

    [Fact]
    public async Task PosList_KeepsItsRowsWhenThePageRenders_DateSearchReadsAPagedReply_TheDeletedListAndBackToTheLiveList()
    {
        JSInterop.Setup<string>("GetInputValueById", _ => true).SetResult("");
        pos p = null;
        var cut = await SignInThen(async () => { p = await Create("pos", NewPos("List Counter")); return "indexpos/pos/C1001"; });
        cut.WaitForAssertion(() => Assert.Contains("List Counter", cut.Find("#IndexTable").TextContent), Wait);

        On(cut, "#SerachDataBtn", e => e.Click());
        Assert.Contains("List Counter", cut.Find("#IndexTable").TextContent);
        await cut.InvokeAsync(() => cut.FindComponent<IndexPos>().Instance.SearchDateWiseData(25, 1));
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        Assert.Contains("List Counter", cut.Find("#IndexTable").TextContent);

        JSInterop.Setup<List<string>>("getSelectedRows").SetResult(new() { p.Id });
        On(cut, "#BulkDeleteBtnTemp", e => e.Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("List Counter", cut.Find("#IndexTable").TextContent), Wait);
        On(cut, "#DeletePBtn", e => e.Click());
        cut.WaitForAssertion(() => Assert.Contains("List Counter", cut.Find("#IndexTable").TextContent), Wait);
        await cut.InvokeAsync(() => cut.FindAll("#CommonPg button").First(b => b.TextContent.Contains("Deleted Data")).Click());
        Assert.Contains("/indexpos/pos/C1001?module=", Uri);

        On(cut, "#CreateBtn", e => e.Click());
        Assert.EndsWith("/createpos/pos/C1001", Uri);
    }

    [Fact]
    public async Task CreatePos_SavesThePosWithItsTypeAndBillSetting_ADuplicateNameIsRefusedOnItsField_AndSavesOnceCorrected()
    {
        var cut = await SignInAndOpen("createpos/pos/C1001");
        cut.WaitForAssertion(() => cut.Find("select").Change("GPT1"), Wait);
        cut.WaitForAssertion(() => Assert.Contains("Grocery", cut.FindAll("select")[1].TextContent), Wait);
        await cut.InvokeAsync(() => cut.FindAll("select")[1].Change("GPS1"));
        FillPos(cut, "Back Counter");
        Submit(cut, "Name");

        cut.WaitForAssertion(() =>
        {
            Assert.Null(cut.Find("#Name").GetAttribute("value"));
            Assert.Contains("Retail", cut.Find("select").TextContent);
        }, Wait);
        var saved = (await Stored<pos>("pos")).Single(x => x.Name == "Back Counter");
        Assert.Equal(("GPT1", "GPS1", 4), (saved.Fk_GlPosType_Name, saved.Fk_GlPosTypeSub_Name, saved.FinancialYearStartMonth));
        Assert.Contains(await Stored<billsetting>("billsetting"), b => b.PosId == saved.Id);

        FillPos(cut, "Back Counter");
        Submit(cut, "Name");
        cut.WaitForAssertion(() => Assert.Contains("Back Counter already exists.", cut.Find("#Name").ParentElement!.ParentElement!.TextContent), Wait);
        Assert.Single(await Stored<pos>("pos"), x => x.Name == "Back Counter");

        // Corrected, it saves: the server's refusal does not hold the form invalid.
        On(cut, "#Name", e => e.Change("Back Counter 2"));
        Submit(cut, "Name");
        await Until(async () => await Stored<pos>("pos"), l => l.Any(x => x.Name == "Back Counter 2"));
    }

    [Fact]
    public async Task APosCreatedOnItsPage_OpensItsBillingScreenFromTheBillingHome()
    {
        var cut = await SignInAndOpen("createpos/pos/C1001");
        cut.WaitForAssertion(() => cut.Find("#Name"), Wait);
        FillPos(cut, "Billed Counter");
        Submit(cut, "Name");
        var saved = (await Until(() => Stored<pos>("pos"), l => l.Any(x => x.Name == "Billed Counter"))).Single(x => x.Name == "Billed Counter");

        Services.GetRequiredService<NavigationManager>().NavigateTo("/billinghome/C1001/PA3");
        cut.WaitForAssertion(() => cut.FindAll("a.PosTile").First(a => a.TextContent.Contains("Billed Counter")).Click(), Wait);
        Assert.EndsWith($"/createretail/billing/C1001/{saved.Id}/PT1/{saved.Fk_Store_Name}/PA3?module=PosBilling", Uri);
        cut.WaitForAssertion(() => cut.Find("#ItemQty"), Wait);
    }

    [Fact]
    public async Task PosType_ListsOnlyItsOwnSubTypes_AndChangingItClearsTheChosenSubType()
    {
        glpostype type = null;
        var cut = await SignInThen(async () =>
        {
            type = await Create("glpostype", new glpostype { Name = "Restaurant", CompId = "C1001" });
            await Create("glpostypesub", new glpostypesub { Name = "Fine Dine", Fk_GlPosType_Name = type.Id, CompId = "C1001" });
            return "createpos/pos/C1001";
        });
        cut.WaitForAssertion(() => cut.Find("select").Change(type.Id), Wait);
        cut.WaitForAssertion(() => Assert.Contains("Fine Dine", cut.FindAll("select")[1].TextContent), Wait);
        Assert.DoesNotContain("Grocery", cut.FindAll("select")[1].TextContent);

        await cut.InvokeAsync(() => cut.FindAll("select")[1].Change(cut.FindAll("select")[1].QuerySelectorAll("option")[1].GetAttribute("value")));
        On(cut, "select", e => e.Change(""));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("select")[1].QuerySelectorAll("option")), Wait);
        Assert.Null(cut.FindComponent<CreateOrEditPos>().Instance.Model.Fk_GlPosTypeSub_Name);
    }

    [Fact]
    public async Task EditPos_LoadsTheStoredPos_AndSavesTheChange()
    {
        pos p = null;
        var stored = NewPos("Edit Counter");
        (stored.Fk_Ln_Country_Country, stored.CountryName, stored.Fk_Ln_State_State, stored.StateName, stored.Fk_Ln_City_City, stored.CityName, stored.PinNo) =
            ("IN", "India", "KA", "Karnataka", "BLR", "Bengaluru", "560001");
        var cut = await SignInThen(async () => $"editpos/pos/C1001/{(p = await Create("pos", stored)).Id}");
        cut.WaitForAssertion(() => Assert.Equal("Edit Counter", cut.Find("#Name").GetAttribute("value")), Wait);

        // Tabbing through the stored address keeps it.
        On(cut, "#StateName", e => e.Blur());
        On(cut, "#PinNo", e => e.Blur());
        On(cut, "#Name", e => e.Change("Edited Counter"));
        Submit(cut, "Name");

        await Until(async () => await (await Http()).GetFromJsonAsync<pos>($"pos/Details/{p.Id}/C1001"), x => x.Name == "Edited Counter" && x.StateName == "Karnataka" && x.CityName == "Bengaluru" && x.PinNo == "560001");
        cut.WaitForAssertion(() => Assert.Equal("Edited Counter", cut.Find("#Name").GetAttribute("value")), Wait);
    }

    [Fact]
    public async Task ThermalList_DateSearchStaysAfterTheNextRender_StarDetailAndTheEditLink()
    {
        JSInterop.Setup<string>("GetInputValueById", _ => true).SetResult("");
        invoicethermalformat f = null;
        var cut = await SignInThen(async () =>
        {
            f = await Create("invoicethermalformat", new invoicethermalformat { Name = "Thermal List 58", PosId = "POS1", CompId = "C1001" });
            return "indexthermalformat/invoicethermalformat/C1001";
        });
        cut.WaitForAssertion(() => Assert.Contains("Thermal List 58", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.FindComponent<HIndexThermalFormat>().Instance.SearchDateWiseData(25, 1));
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        On(cut, "#SerachDataBtn", e => e.Click());
        await Task.Delay(300);
        Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent);
        TableSearchOffline(cut);

        On(cut, $"#StarMarkBtn-{f.Id}", e => e.Click());
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll($"#UnstarMarkBtn-{f.Id}")), Wait);
        await cut.InvokeAsync(() => Row(cut, "Thermal List 58").QuerySelector("[id^=DetailBtn]")!.Click());
        cut.WaitForAssertion(() => Assert.Contains("Thermal List 58", cut.Find("#DetailShowDv").TextContent), Wait);

        await cut.InvokeAsync(() => Row(cut, "Thermal List 58").QuerySelector("[id^=EditBtn]")!.Click());
        Assert.Contains($"/editthermalformat/invoicethermalformat/C1001/{f.Id}", Uri);
    }

    [Fact]
    public async Task CreateThermalFormat_PreviewFollowsTheTexts_SavesWithItsLogo_AndPrints()
    {
        var cut = await SignInAndOpen("createthermalformat/invoicethermalformat/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Main Counter", cut.Find("#PosId").TextContent), Wait);
        On(cut, "#PosId", e => e.Change("POS1"));
        On(cut, "#Name", e => e.Change("Thermal New"));
        On(cut, "#HeaderText", e => e.Input("Tea House"));
        On(cut, "#HeaderFtSe", e => e.Input("22"));
        Assert.Equal("Tea House", cut.Find("#BHeader").TextContent);
        Assert.Contains("font-size:22px", cut.Find("#BHeader").GetAttribute("style"));
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 1, 2, 3 }, "logo.png", contentType: "image/png"));
        Submit(cut, "Name");

        var saved = (await Until(() => Stored<invoicethermalformat>("invoicethermalformat"), l => l.Any(x => x.Name == "Thermal New")))
            .Single(x => x.Name == "Thermal New");
        Assert.Equal(("POS1", "Tea House", 22), (saved.PosId, saved.HeaderText, saved.HeaderFtSe));
        Assert.NotNull(saved.LogoImageName);

        On(cut, "#PrintBtn", e => e.Click());
        JSInterop.VerifyInvoke("printDiv").Arguments.Single().Equals("PrintInv");
    }

    [Fact]
    public async Task ThermalPreview_ShowsOnlyTheSectionsWhoseFlagsAreOn()
    {
        var cut = await SignInAndOpen("createthermalformat/invoicethermalformat/C1001");
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("#BHeader")), Wait);
        foreach (var (flag, id) in new[] { ("Header", "BHeader"), ("GST", "BGST"), ("InvNo", "BInvNo"), ("TaxBreakUp", "BTaxBreakUp"), ("Footer", "BFooter") })
        {
            Assert.NotEmpty(cut.FindAll("#" + id));
            On(cut, $"input[type=checkbox][placeholder={flag}]", e => e.Change(false));
            Assert.Empty(cut.FindAll("#" + id));
        }
        On(cut, "input[type=checkbox][placeholder=Header]", e => e.Change(true));
        Assert.NotEmpty(cut.FindAll("#BHeader"));
    }

    [Fact]
    public async Task LogoUpload_NamesTheFileFiveHexDigitsPlusItsExtension_AndTheFileIsServedBackFromPosRetailBillLogo()
    {
        var cut = await SignInAndOpen("createthermalformat/invoicethermalformat/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Main Counter", cut.Find("#PosId").TextContent), Wait);
        On(cut, "#PosId", e => e.Change("POS1"));
        On(cut, "#Name", e => e.Change("Thermal Logo"));
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 7, 8, 9 }, "shop.jpeg", contentType: "image/jpeg"));
        Submit(cut, "Name");

        var saved = (await Until(() => Stored<invoicethermalformat>("invoicethermalformat"), l => l.Any(x => x.Name == "Thermal Logo")))
            .Single(x => x.Name == "Thermal Logo");
        Assert.Matches("^[0-9a-f]{5}\\.jpeg$", saved.LogoImageName);
        var files = await Http("APIImageNFile");
        await Until(async () => await files.GetAsync($"Images/PosRetailBillLogo/{saved.LogoImageName}"), r => r.IsSuccessStatusCode);
        Assert.Equal(new byte[] { 7, 8, 9 }, await files.GetByteArrayAsync($"Images/PosRetailBillLogo/{saved.LogoImageName}"));
    }

    [Fact]
    public async Task EditThermalFormat_LoadsTheFormat_SavesTheChange_AndANewLogo()
    {
        invoicethermalformat f = null;
        var cut = await SignInThen(async () =>
            $"editthermalformat/invoicethermalformat/C1001/{(f = await Create("invoicethermalformat", new invoicethermalformat { Name = "Thermal Edit", PosId = "POS1", CompId = "C1001" })).Id}");
        cut.WaitForAssertion(() => Assert.Equal("Thermal Edit", cut.Find("#Name").GetAttribute("value")), Wait);

        On(cut, "#FooterText", e => e.Input("Visit again"));
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 5 }, "new.png", contentType: "image/png"));
        Submit(cut, "Name");

        var saved = await Until(async () => await (await Http()).GetFromJsonAsync<invoicethermalformat>($"invoicethermalformat/Details/{f.Id}/C1001"),
            x => x.FooterText == "Visit again");
        // The logo goes up after the record is saved.
        var logo = await Until(async () => await (await Http("APIImageNFile")).GetAsync($"Images/PosRetailBillLogo/{saved.LogoImageName}"),
            r => r.IsSuccessStatusCode);
        Assert.Equal(new byte[] { 5 }, await logo.Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task A4List_TableSearchFindsTheRowWhateverItsFlags_AddOpensTheCreatePage_AndEditOpensTheEditPage()
    {
        invoicea4format f = null;
        var cut = await SignInThen(async () =>
        {
            f = await Create("invoicea4format", new invoicea4format { Name = "A4 List Wide", PosId = "POS1", CompId = "C1001", ShowLogo = false });
            return "indexa4format/invoicea4format/C1001";
        });
        cut.WaitForAssertion(() => Assert.Contains("A4 List Wide", cut.Find("#IndexTable").TextContent), Wait);

        // Typed and sent in one step: a list load still coming in replaces the grid, and with it what was typed.
        await cut.InvokeAsync(() =>
        {
            cut.Find("#IxName").Change("List Wide");
            cut.Find("#SearchRightSolidBtn").Click();
        });
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Table Search", cut.Find("#CommonPg").TextContent);
            Assert.Single(cut.FindAll("#IndexTable tbody tr"));
        }, Wait);
        On(cut, "#SerachDataBtn", e => e.Click());
        Assert.Contains("Table Search", cut.Find("#CommonPg").TextContent);

        On(cut, $"#EditBtn-{f.Id}", e => e.Click());
        Assert.Contains($"/edita4format/invoicea4format/C1001/{f.Id}", Uri);
    }

    [Fact]
    public async Task CreateA4Format_PreviewFollowsTheFlagsAndTexts_AndSaves()
    {
        var cut = await SignInAndOpen("createa4format/invoicea4format/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Main Counter", cut.Find("#PosId").TextContent), Wait);
        On(cut, "#PosId", e => e.Change("POS1"));
        On(cut, "#Name", e => e.Change("A4 New"));
        On(cut, "#BankDetailText", e => e.Input("HDFC 123"));
        On(cut, "#Pan", e => e.Input("ABCDE1234F"));
        Assert.Contains("Bank Detail: HDFC 123", cut.Find("#BBankDetail").TextContent);
        Assert.Contains("PAN: ABCDE1234F", cut.Find("#PrintInv").TextContent);
        On(cut, "input[type=checkbox][placeholder=BillStatus]", e => e.Change(false));
        Assert.Empty(cut.FindAll("#BBankDetail"));
        Submit(cut, "Name");

        await Until(() => Stored<invoicea4format>("invoicea4format"), l => l.Any(x => x.Name == "A4 New" && x.BankDetailText == "HDFC 123" && !x.ShowBankDetail));
    }

    [Fact]
    public async Task EditA4Format_LoadsTheFormat_AndSavesTheChange()
    {
        invoicea4format f = null;
        var cut = await SignInThen(async () =>
            $"edita4format/invoicea4format/C1001/{(f = await Create("invoicea4format", new invoicea4format { Name = "A4 Edit", PosId = "POS1", CompId = "C1001" })).Id}");
        cut.WaitForAssertion(() => Assert.Equal("A4 Edit", cut.Find("#Name").GetAttribute("value")), Wait);

        On(cut, "#StateText", e => e.Input("Karnataka"));
        Submit(cut, "Name");

        await Until(async () => await (await Http()).GetFromJsonAsync<invoicea4format>($"invoicea4format/Details/{f.Id}/C1001"), x => x.StateText == "Karnataka");
    }
}
