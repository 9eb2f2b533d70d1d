using System.Net.Http.Json;
using Bunit;
using CalteMex.Components.GlobalPosSetup.GlobalItem;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: global POS setup — global taxes and global items.
/// </summary>
public class GlobalTests : AppTest
{
    public GlobalTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private void Go(string url) => Services.GetRequiredService<NavigationManager>().NavigateTo(url);

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<List<T>> List<T>(string url) => (await (await Pos()).GetFromJsonAsync<GenericPagedResult<T>>(url)).ListDataResult;

    /// <summary>A global item saved through its API, with one cost price per given price (oldest first) and a selling price.</summary>
    private async Task<glitem> NewGlItem(string name, params decimal[] costs)
    {
        var http = await Pos();
        var item = await (await http.PostAsJsonAsync("glitem/CreateNEdit1", new glitem { Name = name, CompId = "C1001" })).Content.ReadFromJsonAsync<glitem>();
        foreach (var cost in costs)
            await http.PostAsJsonAsync("glitem/CreateNEdit2", new glitem
            {
                Id = item.Id, CompId = "C1001", CalCPBeforetax = true, CPBeforeTax = cost, CPAfterTax = cost * 1.05m,
                Fk_ItemTax_Name11 = "TX05", TaxRate11 = 5, TaxOrder11 = 1
            });
        await http.PostAsJsonAsync("glitem/CreateNEdit3", new glitem { Id = item.Id, CompId = "C1001", SRPBeforeTax = 200, SRPAfterTax = 210 });
        return item;
    }

    private void DateSearchOn(string day)
    {
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShFromDate").SetResult(day);
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShToDate").SetResult(day);
    }

    [Fact]
    public async Task GlobalTaxList_ShowsTaxes_ADateSearchStaysOnARerender_AndAddOpensCreateGlobalTax()
    {
        DateSearchOn("2025-01-01");
        var cut = await SignInAndOpen("indexglobaltax/glitemtax/C1001");
        await (await Pos()).PostAsJsonAsync("glitemtax/Create", new glitemtax { Name = "Today GTax", CompId = "C1001" });
        cut.WaitForAssertion(() => Assert.Contains("Global GST 12%", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.Find("#DateSearchID").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Global GST 12%", cut.Find("#IndexTable").TextContent);
            Assert.DoesNotContain("Today GTax", cut.Find("#IndexTable").TextContent);
        }, Wait);
        TableSearchOffline(cut);

        await cut.InvokeAsync(() => cut.Find("#CreateBtn").Click());
        Assert.Contains("/createglobaltax/glitemtax/C1001", Uri);
    }

    [Fact]
    public async Task CreateGlobalTax_PosTypeLoadsItsSubTypes_SavesWithTheGstBreak_AndRefusesADuplicateName()
    {
        var cut = await SignInAndOpen("createglobaltax/glitemtax/C1001");
        cut.WaitForAssertion(() => cut.Find("form select option[value='GPT1']"), Wait);
        await cut.Find("form select").ChangeAsync(new ChangeEventArgs { Value = "GPT1" });
        cut.WaitForAssertion(() => cut.FindAll("form select")[1].QuerySelector("option[value='GPS1']"), Wait);
        await cut.InvokeAsync(() =>
        {
            cut.FindAll("form select")[1].Change("GPS1");
            cut.Find("#Name").Change("Created GTax 18");
            cut.Find("#TaxPercent").Change("18");
            cut.FindAll("form input[type=checkbox]").First(c => c.ParentElement!.TextContent.Contains("Break")).Change(true);
        });
        cut.WaitForAssertion(() => cut.Find("#Tax1"), Wait);
        await cut.InvokeAsync(() =>
        {
            cut.Find("#Tax1").Change("CGST");
            cut.Find("#Tax1Percentage").Change("9");
        });
        await cut.Find("#Name").Closest("form")!.SubmitAsync();

        var saved = (await List<glitemtax>("glitemtax/Index/C1001/0/0/false")).Single(t => t.Name == "Created GTax 18");
        Assert.Equal(("GPT1", "GPS1", 18m, true, "CGST", 9m),
            (saved.Fk_GlPosType_Name, saved.Fk_GlPosTypeSub_Name, saved.TaxPercent, saved.ApplyGstBreakStatus, saved.Tax1, saved.Tax1Percentage));
        cut.WaitForAssertion(() => Assert.Contains("Created GTax 18", cut.Find("#IndexTable").TextContent), Wait);

        cut.Find("#Name").Change("Created GTax 18");
        await cut.Find("#Name").Closest("form")!.SubmitAsync();
        cut.WaitForAssertion(() => Assert.Contains("already exists", cut.Markup), Wait);
    }

    [Fact]
    public async Task GlobalTaxEdit_OpensFromTheListRow_AndSavesTheTax()
    {
        var cut = await SignInAndOpen("createglitem/glitem/C1001");
        var tax = await (await (await Pos()).PostAsJsonAsync("glitemtax/Create", new glitemtax { Name = "Edit Me GTax", CompId = "C1001", TaxPercent = 5 }))
            .Content.ReadFromJsonAsync<glitemtax>();
        Go("/indexglobaltax/glitemtax/C1001");
        cut.WaitForAssertion(() => cut.FindAll("#IndexTable tr").First(r => r.TextContent.Contains("Edit Me GTax"))
            .QuerySelector("a[id^='EditBtn']")!.Click(), Wait);
        Assert.Contains($"/editglobaltax/glitemtax/C1001/{tax.Id}", Uri);

        cut.WaitForAssertion(() => Assert.Equal("Edit Me GTax", cut.Find("#Name").GetAttribute("value")), Wait);
        await cut.InvokeAsync(() => cut.Find("#Name").Change("Edited GTax"));
        await cut.Find("#Name").Closest("form")!.SubmitAsync();
        cut.WaitForAssertion(async () => Assert.Equal("Edited GTax",
            (await (await Pos()).GetFromJsonAsync<glitemtax>($"glitemtax/Details/{tax.Id}/C1001")).Name), Wait);
    }

    [Fact]
    public async Task GlobalItemList_ADateSearchStays_DeletedDataAndAddStayOnTheGlobalPages()
    {
        DateSearchOn("2025-01-01");
        var cut = await SignInAndOpen("indexglitem/glitem/C1001");
        await NewGlItem("Today Global Item");
        cut.WaitForAssertion(() => Assert.Contains("Basmati Rice 1kg", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.Find("#DateSearchID").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Today Global Item", cut.Find("#IndexTable").TextContent), Wait);
        TableSearchOffline(cut);

        await cut.InvokeAsync(() => cut.Find("#DeletePBtn").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Basmati Rice 1kg", cut.Find("#CommonPg").TextContent), Wait);
        await cut.InvokeAsync(() => cut.FindAll("#CommonPg button").First(b => b.TextContent.Contains("Deleted Data")).Click());
        Assert.Contains("/indexglitem/glitem/C1001", Uri);

        await cut.InvokeAsync(() => cut.Find("#CreateBtn").Click());
        Assert.Contains("/createglitem/glitem/C1001", Uri);
    }

    [Fact]
    public async Task CreateGlobalItem_SavesTheStepsWithItsPrices_AndUploadsAnImage()
    {
        var cut = await SignInAndOpen("createglitem/glitem/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Basmati Rice 1kg", cut.Find("#TabItemIndexCt0").TextContent), Wait);

        cut.Find("#SearchItem").Change("Created Global Dal");
        cut.Find("#SearchItem").Closest("form")!.Submit();
        cut.WaitForAssertion(() => Assert.Contains("Created Global Dal", cut.Find("#DetailTable").TextContent), Wait);
        var id = cut.FindComponent<CreateGlobalItem>().Instance.ItemModel.Id;

        cut.WaitForAssertion(() => cut.Find("#PTax1In option[value='TX12']"), Wait);
        await Task.Delay(500); // the new step's own calculations settle first, as they do before a user types
        cut.Find("#CPBeforeTax").Change("100");
        cut.Find("#PTax1In").Change("TX12");
        cut.WaitForAssertion(() => Assert.Equal(112m, decimal.Parse(cut.Find("#CPAfterTaxDv").TextContent)), Wait);
        // Purchase and sale taxes start linked: the purchase tax is copied to the sale slot.
        var model = cut.FindComponent<CreateGlobalItem>().Instance.ItemModel;
        cut.WaitForAssertion(() => Assert.Equal(("TX12", 12m), (model.Fk_ItemTax_Name21, model.TaxRate21)), Wait);
        cut.Find("#CPBeforeTax").Closest("form")!.Submit();
        cut.WaitForAssertion(async () => Assert.Equal(12m,
            (await List<itemcostprice>($"ItemCostPrice/CPList/C1001/0/0/false/{id}")).Single().TaxAmount11), Wait);

        // The cost form's pending selling-price calculation settles (at 0) before the selling price is typed.
        cut.WaitForAssertion(() => Assert.Equal(0m, model.SRPAfterTax), Wait);
        cut.Find("#STax1In").Change("TX05");
        cut.Find("#SRPAfterTax").Change("210");
        cut.Find("#SRPAfterTax").Blur();
        cut.WaitForAssertion(() => Assert.Equal(200m, decimal.Parse(cut.Find("#SRPBeforeTaxDv").TextContent)), Wait);
        cut.Find("#SRPAfterTax").Closest("form")!.Submit();
        cut.WaitForAssertion(async () =>
        {
            var sp = (await List<itemsellingprice>($"ItemSellingPrice/SPList/C1001/0/0/false/{id}")).Single();
            Assert.Equal((200m, 210m, "TX05", 10m), (sp.SRPBeforeTax, sp.SRPAfterTax, sp.Fk_ItemTax_Name21, sp.TaxAmount21));
        }, Wait);

        cut.Find("#TabItemCt3 form").Submit();
        cut.WaitForAssertion(() => cut.FindComponent<GlobalItemImageUpload>().FindComponent<InputFile>()
            .UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, "dal.png", contentType: "image/png")), Wait);
        await cut.InvokeAsync(() => cut.FindComponent<GlobalItemImageUpload>().FindAll("button").Single(b => b.TextContent.Contains("Upload")).Click());
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("#TabItemIndexCt2 img")), Wait);
    }

    [Fact]
    public async Task EditGlobalItem_OpensFromTheList_WithItsPriceHistories_AndAHistoryRowsEditLoadsThatPrice()
    {
        var cut = await SignInAndOpen("createglitem/glitem/C1001");
        var item = await NewGlItem("Edited Global Oil", 100, 150);
        Go("/indexglitem/glitem/C1001");
        cut.WaitForAssertion(() => cut.FindAll("#IndexTable tr").First(r => r.TextContent.Contains("Edited Global Oil"))
            .QuerySelector("a[id^='EditBtn']")!.Click(), Wait);
        Assert.Contains($"/editglitem/glitem/C1001/{item.Id}", Uri);

        cut.WaitForAssertion(() =>
        {
            Assert.Equal("Edited Global Oil", cut.Find("#SearchItem").GetAttribute("value"));
            Assert.Equal("150", cut.Find("#CPBeforeTax").GetAttribute("value"));
            Assert.Equal(2, cut.FindAll("#TabItemIndexCt4 a[id^='EditBtn']").Count);
            Assert.Single(cut.FindAll("#TabItemIndexCt5 a[id^='EditBtn']"));
        }, Wait);
        Assert.Contains("210", cut.Find("#TabItemIndexCt5").TextContent);
        PriceListSearchesKeepToTheItem(cut, costRows: 2, sellingRows: 1);
        TableSearchOffline(cut, "#TabItemIndexCt4 ");
        TableSearchOffline(cut, "#TabItemIndexCt5 ");

        await cut.InvokeAsync(() => cut.Find("#SRPAfterTax").Change("0"));
        await cut.InvokeAsync(() => cut.Find("#TabItemIndexCt5 a[id^='EditBtn']").Click());
        cut.WaitForAssertion(() => Assert.Equal("210", cut.Find("#SRPAfterTax").GetAttribute("value")), Wait);

        await cut.InvokeAsync(() => cut.FindAll("#TabItemIndexCt4 a[id^='EditBtn']").Last().Click());
        cut.WaitForAssertion(() => Assert.Equal("100", cut.Find("#CPBeforeTax").GetAttribute("value")), Wait);
        await Task.Delay(500); // the loaded price's own calculations settle first, as they do before a user types
        await cut.InvokeAsync(() => cut.Find("#CPBeforeTax").Change("120"));
        await cut.InvokeAsync(() => cut.Find("#CPBeforeTax").Closest("form")!.Submit());
        cut.WaitForAssertion(async () => Assert.Equal(new decimal?[] { 150, 120 },
            (await List<itemcostprice>($"ItemCostPrice/CPList/C1001/0/0/false/{item.Id}")).Select(p => p.CPBeforeTax)), Wait);
    }

    [Fact]
    public async Task SaleTaxRows_SetAndClearOnlyTheSaleSlots_AndKeepThePurchaseTaxes()
    {
        var cut = await SignInAndOpen("createglitem/glitem/C1001");
        cut.WaitForAssertion(() => cut.Find("#STax2In option[value='TX12']"), Wait);
        var model = cut.FindComponent<CreateGlobalItem>().Instance.ItemModel;
        model.SamePurchaseSaleTax = false;
        (model.Fk_ItemTax_Name12, model.TaxRate12) = ("TX18", 18);

        cut.Find("#STax2In").Change("TX12");
        cut.Find("#STax4In").Change("TX05");
        cut.WaitForAssertion(() => Assert.Equal(("TX12", 12m, 1, 5m), (model.Fk_ItemTax_Name22, model.TaxRate22, model.TaxOrder22, model.TaxRate24)), Wait);
        Assert.Equal(("TX18", 18m), (model.Fk_ItemTax_Name12, model.TaxRate12));

        await cut.InvokeAsync(() => cut.Find("#STax2 .CT-DeletePageSolid").ParentElement!.Click());
        Assert.Equal((null, 0m), (model.Fk_ItemTax_Name22, model.TaxRate22));
        Assert.Equal(("TX18", 18m), (model.Fk_ItemTax_Name12, model.TaxRate12));
    }

    [Fact]
    public async Task GlobalPages_CancelAllEntriesAndResetStayOnTheGlobalPages()
    {
        var cut = await SignInAndOpen("createglitem/glitem/C1001");
        foreach (var tab in new[] { "#TabItemCt0", "#TabItemCt1", "#TabItemCt2", "#TabItemCt3", "#TabItemCt4" })
        {
            Go("/createglitem/glitem/C1001");
            await cut.InvokeAsync(() => cut.FindAll($"{tab} button").Last(b => b.TextContent.Contains("Cancel")).Click());
            Assert.Contains("/indexglitem/glitem/C1001", Uri);
        }
        Go("/createglobaltax/glitemtax/C1001");
        cut.WaitForAssertion(() => cut.FindAll("form button").First(b => b.TextContent.Contains("Cancel")).Click(), Wait);
        Assert.Contains("/indexglobaltax/glitemtax/C1001", Uri);

        Go("/editglitem/glitem/C1001/GIT1");
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("#TabItemIndexCt4 a[id^='EditBtn']")), Wait);
        await cut.InvokeAsync(() => cut.Find("#TabItemIndexCt4 #RefreshIndexBtn").Click());
        cut.WaitForAssertion(() => cut.Find("#TabItemIndexCt5 #RefreshIndexBtn").Click(), Wait);
        Assert.EndsWith("/editglitem/glitem/C1001/GIT1", Uri);
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("#TabItemIndexCt4 a[id^='EditBtn']")), Wait);
    }
}
