using System.Net.Http.Json;
using Bunit;
using CalteMex.Components.InventoryPages.StoreStockTransaction;
using CalteMex.Components.InventoryPages.StoreTranGiveReceive;
using CalteMex.Components.InventoryPages.StoreTranIssueReceive;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;

namespace CalteMex.Tests;

/// <summary>
/// Issue: inventory — stock transactions per type and the give/receive entries with customers. The
/// stand-in's types: SSTT1 Stock In (adds), SSTT2 Stock Out (takes), INV-SSTT3 Stock Transfer (moves
/// between two stores), INV-SSTT4 Opening Stock (adds, asks a reason, price, lot, location); stores
/// ST1 and INV-ST2; items INV-IT1 (code 7001, 20 in ST1 with min 2 / max 50) and INV-IT2 (code 7002);
/// customer INV-CU1 who was given 3 and gave back 1 of INV-IT1.
/// </summary>
public class InventoryTests : AppTest
{
    public InventoryTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private NavigationManager Nav => Services.GetRequiredService<NavigationManager>();

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<storeitem> StoreItem(string store, string item) =>
        await (await Pos()).GetFromJsonAsync<storeitem>($"StoreItem/MinMaxVal/{item}/{store}/C1001");

    private async Task<decimal> Stock(string store, string item) => (await StoreItem(store, item))?.StoreItemQuantity ?? 0;

    private async Task<HttpResponseMessage> Post(string url, object body) => await (await Pos()).PostAsJsonAsync(url, body);

    private static storestocktran Entry(string type, string item, decimal qty, string from, string to = null, string reason = null) => new()
    {
        Fk_StoreStockTranType_Name = type, Fk_Item_Name = item, Quantity = qty, Fk_Store_Name_From = from, Fk_Store_Name_To = to,
        Fk_StoreStockTranTypeReason_Name = reason, CompId = "C1001"
    };

    private static string Rows(IRenderedComponent<Components.Routes> cut) => cut.Find("#CommonData").TextContent;

    [Fact]
    public async Task InventoryHome_MenuLeadsToEachTypesStockList_AndToTheGiveAndReceiveLists()
    {
        var cut = await SignInAndOpen("appmodule/C1001");
        cut.WaitForAssertion(() => cut.FindAll("a.CrurPr").First(d => d.TextContent.Contains("Inventory")).Click(), Wait);
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("/inventoryhome/C1001/", Nav.Uri);
            var links = cut.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
            Assert.Contains("/indexstocktran/storestocktran/C1001/SSTT1/Stock%20In?module=Inventory", links);
            Assert.Contains("/createstocktran/storestocktran/C1001/INV-SSTT3/Stock%20Transfer?module=Inventory", links);
            Assert.Contains("/storeindex/storetran/C1001/trangive?module=Inventory", links);
            Assert.Contains("/storeindex/storetran/C1001/tranreceive?module=Inventory", links);
        }, Wait);

        Nav.NavigateTo("/indexstocktran/storestocktran/C1001/SSTT1/Stock%20In?module=Inventory");
        cut.WaitForAssertion(() => Assert.Equal("Stock In Data", cut.Find("h1").TextContent), Wait);
    }

    [Fact]
    public async Task StockList_ShowsItsTypeOnly_SearchesByDate_DeletesToTheDeletedList_AndShowsDetail()
    {
        JSInterop.Setup<string>("GetInputValueById", _ => true).SetResult(DateTime.Today.ToString("yyyy-MM-dd"));
        JSInterop.Setup<bool>("ShowConfirmationPopUp", _ => true).SetResult(true);
        var cut = await SignInAndOpen("indexstocktran/storestocktran/C1001/SSTT1/Stock%20In");
        var entry = Entry("SSTT1", "INV-IT2", 4, "ST1", reason: "SSTR1");
        entry.Remarks = "in-listed";
        var listed = await (await Post("storestocktran/Create", entry)).Content.ReadFromJsonAsync<storestocktran>();
        var other = Entry("SSTT2", "INV-IT2", 1, "ST1", reason: "SSTR2");
        other.Remarks = "out-not-listed";
        Assert.True((await Post("storestocktran/Create", other)).IsSuccessStatusCode);

        Nav.NavigateTo("/indexstocktran/storestocktran/C1001/SSTT1/Stock%20In");
        cut.WaitForAssertion(() => Assert.Contains("in-listed", Rows(cut)), Wait);
        Assert.DoesNotContain("out-not-listed", Rows(cut));

        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.Find("#DateSearchID").Submit();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent);
            Assert.Contains("in-listed", Rows(cut));
        }, Wait);
        TableSearchOffline(cut);

        await cut.InvokeAsync(() => cut.Find($"#DetailBtn-{listed.Id}").Click());
        cut.WaitForAssertion(() => Assert.Contains("in-listed", cut.Find("#DetailTable").TextContent), Wait);

        JSInterop.Setup<List<string>>("getSelectedRows").SetResult(new List<string> { listed.Id });
        await cut.InvokeAsync(() => cut.Find("#BulkDeleteBtnTemp").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("in-listed", Rows(cut)), Wait);
        await cut.InvokeAsync(() => cut.Find("#DeletePBtn").Click());
        cut.WaitForAssertion(() => Assert.Contains("in-listed", Rows(cut)), Wait);
        await cut.InvokeAsync(() => cut.Find($"#RevertBtn-{listed.Id}").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("in-listed", Rows(cut)), Wait);

        // The Deleted Data tag brings back the live list.
        await cut.InvokeAsync(() => cut.FindAll("#CommonPg button").Single(b => b.TextContent.Contains("Deleted Data")).Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("in-listed", Rows(cut));
            Assert.NotNull(cut.Find($"#StarMarkBtn-{listed.Id}"));
        }, Wait);
        await cut.InvokeAsync(() => cut.Find($"#StarMarkBtn-{listed.Id}").Click());
        cut.WaitForAssertion(() => Assert.NotNull(cut.Find($"#UnstarMarkBtn-{listed.Id}")), Wait);
    }

    [Fact]
    public async Task CreateStockTran_EntersAnOpeningStock_AndTheStoreGainsIt_WithTheMinMaxAskedFor()
    {
        var cut = await SignInAndOpen("createstocktran/storestocktran/C1001/INV-SSTT4/Opening%20Stock");
        cut.WaitForAssertion(() => Assert.Contains("Opening balance", cut.Find("#Fk_StoreStockTranTypeReason_Name").TextContent), Wait);
        var before = await Stock("INV-ST2", "INV-IT2");
        var limitsAsked = await StoreItem("INV-ST2", "INV-IT2") == null;

        await cut.InvokeAsync(() => cut.FindAll("form select")[0].Change("INV-ST2"));
        await cut.InvokeAsync(() => cut.Find("#ItemCode").Input("7002"));
        cut.WaitForAssertion(() =>
        {
            Assert.Equal("7002", cut.FindComponent<CreateOrEditSkTn>().Instance.Model.ItemCode);
            Assert.Equal(limitsAsked, cut.FindAll("#MinStock").Count == 1);
        }, Wait);
        if (limitsAsked)
        {
            await cut.InvokeAsync(() => cut.Find("#MinStock").Change("3"));
            await cut.InvokeAsync(() => cut.Find("#MaxStock").Change("40"));
        }
        await cut.InvokeAsync(() => cut.Find("#Quantity").Input("6"));
        await cut.InvokeAsync(() => cut.Find("#Price").Input("2.5"));
        Assert.Equal("15.0", cut.Find("#ItemTotal").GetAttribute("value"));
        await cut.InvokeAsync(() => cut.Find("#Fk_StoreStockTranTypeReason_Name").Change("INV-SSTR4"));
        await cut.InvokeAsync(() => cut.Find("#Fk_StoreLocation_Name").Change("INV-SL2"));
        await cut.InvokeAsync(() => cut.Find("#Quantity").Closest("form")!.Submit());

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("INV-SSTR4", cut.Find("#TabSkTnCt0").TextContent);
            Assert.Contains(before + 6 + "", cut.Find("#ItemInventoryTable").TextContent);
        }, Wait);
        var stock = await StoreItem("INV-ST2", "INV-IT2");
        Assert.Equal(before + 6, stock.StoreItemQuantity);
        if (limitsAsked)
            Assert.Equal((3m, 40m), (stock.MinStock, stock.MaxStock));
        // The form is blank again for the next entry.
        Assert.Null(cut.FindComponent<CreateOrEditSkTn>().Instance.Model.Fk_Item_Name);
        // An incomplete entry is refused, under its field.
        await cut.InvokeAsync(() => cut.Find("#Quantity").Closest("form")!.Submit());
        cut.WaitForAssertion(() => Assert.Contains("Choose the item.", cut.Find("form").TextContent), Wait);
    }

    [Fact]
    public async Task Give_SavesTheEntry_ShowsItsDetailStockAndImages_AndTheCustomersLedger()
    {
        var cut = await SignInAndOpen("storetrangivereceivecreate/storetran/C1001/trangive");
        cut.WaitForAssertion(() => cut.FindComponent<CreateOrEditSeTnGe>(), Wait);
        var form = cut.FindComponent<CreateOrEditSeTnGe>();
        await cut.InvokeAsync(() => cut.Find("#ItemCode").Input("7001"));
        cut.WaitForAssertion(() => Assert.Equal("INV-IT1", form.Instance.TranModel.Fk_Item_Name), Wait);
        await cut.InvokeAsync(() => form.Instance.OnItemSelected(new CreateOrEditSeTnGe.SelectedItemDto("INV-IT1", "Water Can 20L")));
        cut.WaitForAssertion(() => Assert.Contains("Main Store", cut.Find("#ItemInventoryTable").TextContent), Wait);
        await cut.InvokeAsync(() => form.Instance.OnCustomerSelected(new CreateOrEditSeTnGe.SelectedItemDto("INV-CU1", "Meena Traders")));
        await cut.InvokeAsync(() => cut.Find("#TranGiveQty").Change("2"));
        await cut.InvokeAsync(() => cut.Find("#Remarks").Change("gave two cans"));
        await cut.InvokeAsync(() => cut.Find("#TranGiveQty").Closest("form")!.Submit());
        cut.WaitForAssertion(() => Assert.Contains("gave two cans", cut.Find("#TabTranIndexCt0").TextContent), Wait);

        cut.WaitForAssertion(() => cut.FindComponent<ImageUpload>().FindComponent<InputFile>()
            .UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, "can.png", contentType: "image/png")), Wait);
        await cut.InvokeAsync(() => cut.Find("#UploadTranImagesBtn").Click());
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("#TabTranIndexCt2 img")), Wait);

        var ledger = cut.FindComponent<CustomerGiveReceive>();
        await cut.InvokeAsync(() => ledger.Instance.OnCustomerSelected_RHS(new CustomerGiveReceive.SelectedItemDto("INV-CU1", "Meena Traders")));
        cut.WaitForAssertion(() =>
        {
            var text = cut.Find("#StoreTranList").TextContent;
            Assert.Contains("gave two cans", text);
            Assert.Contains("Opening receive", text);
        }, Wait);
    }

    [Fact]
    public async Task GiveAndReceiveLists_EachShowItsOwnKind_AndTheIssueReceiveListToo()
    {
        var cut = await SignInAndOpen("storeindex/storetran/C1001/trangive");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Opening give", Rows(cut));
            Assert.DoesNotContain("Opening receive", Rows(cut));
        }, Wait);

        Nav.NavigateTo("/storeindex/storetran/C1001/tranreceive");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Opening receive", Rows(cut));
            Assert.DoesNotContain("Opening give", Rows(cut));
        }, Wait);

        var host = Render<IndexHostStIR>(p => p.Add(h => h.ModelType, typeof(storetran)).Add(h => h.ClassName, "storetran")
            .Add(h => h.CompId, "C1001").Add(h => h.TranType, "trangive"));
        host.WaitForAssertion(() => Assert.Contains("Opening give", host.Find("#CommonData").TextContent), Wait);
        Assert.DoesNotContain("Opening receive", host.Find("#CommonData").TextContent);
    }
}
