using System.Net.Http.Json;
using Bunit;
using CalteMex.Components.GenericPages;
using CalteMex.Components.PosSetupPages.Item;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: POS setup — items with cost price, selling price and images.
/// </summary>
public class ItemTests : AppTest
{
    public ItemTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<List<T>> Prices<T>(string list, string itemId) =>
        (await (await Pos()).GetFromJsonAsync<GenericPagedResult<T>>($"{list}/C1001/0/0/false/{itemId}")).ListDataResult;

    /// <summary>An item saved through the item API, with one cost price per given price (oldest first) and a selling price.</summary>
    private async Task<item> NewItem(string name, params decimal[] costs)
    {
        var http = await Pos();
        var item = await (await http.PostAsJsonAsync("item/CreateNEdit1", new item { Name = name, CompId = "C1001" })).Content.ReadFromJsonAsync<item>();
        foreach (var cost in costs)
            await http.PostAsJsonAsync("item/CreateNEdit2", new item
            {
                Id = item.Id, CompId = "C1001", CalCPBeforetax = true, CPBeforeTax = cost, CPAfterTax = cost * 1.05m,
                Fk_ItemTax_Name11 = "TX05", TaxRate11 = 5, TaxOrder11 = 1
            });
        await http.PostAsJsonAsync("item/CreateNEdit3", new item { Id = item.Id, CompId = "C1001", SRPBeforeTax = 200, SRPAfterTax = 210 });
        return item;
    }

    [Fact]
    public async Task ItemList_ShowsItems_ADateSearchStays_DeletedDataGoesBackToTheLiveList_AndAddOpensCreate()
    {
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShFromDate").SetResult("2025-01-01");
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShToDate").SetResult("2025-01-01");
        var cut = await SignInAndOpen("indexitem/item/C1001");
        await NewItem("List Today Item");
        cut.WaitForAssertion(() => Assert.Contains("Masala Tea 250g", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.Find("#DateSearchID").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Masala Tea 250g", cut.Find("#IndexTable").TextContent);
            Assert.DoesNotContain("List Today Item", cut.Find("#IndexTable").TextContent);
        }, Wait);

        await cut.InvokeAsync(() => cut.Find("#DeletePBtn").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Masala Tea 250g", cut.Find("#CommonPg").TextContent), Wait);
        await cut.InvokeAsync(() => cut.FindAll("#CommonPg button").First(b => b.TextContent.Contains("Deleted Data")).Click());
        Assert.Contains("/indexitem/item/C1001", Uri);
        cut.WaitForAssertion(() => Assert.Contains("List Today Item", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.Find("#CreateBtn").Click());
        Assert.Contains("/createitem/item/C1001", Uri);
    }

    [Fact]
    public async Task ItemList_FieldWiseSearch_ShowsTheMatchingRows()
    {
        var cut = await SignInAndOpen("indexitem/item/C1001");
        await NewItem("Field Search Ghee");
        cut.WaitForAssertion(() => Assert.Contains("Masala Tea 250g", cut.Find("#IndexTable").TextContent), Wait);

        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        await cut.InvokeAsync(() => cut.Find("#SearchInputOpt").Change("Name"));
        await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent == "Add").Click());
        await cut.InvokeAsync(() => cut.Find("#SearchInputDiv input").Change("Field Search Ghee"));
        await cut.InvokeAsync(() => cut.Find("#FilterSearchID").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Filter Search", cut.Find("#CommonPg").TextContent);
            Assert.Single(cut.FindAll("#IndexTable tbody tr"));
            Assert.Contains("Field Search Ghee", cut.Find("#IndexTable").TextContent);
        }, Wait);
    }

    [Fact]
    public async Task CreateItem_SavesAllSteps_WithCostAndSellingPriceAfterTax_AndShowsThePricing()
    {
        var cut = await SignInAndOpen("createitem/item/C1001");
        cut.WaitForAssertion(() => Assert.Contains("Masala Tea 250g", cut.Find("#TabItemIndexCt0").TextContent), Wait);

        cut.Find("#SearchItem").Change("Created Green Tea");
        cut.Find("#SearchItem").Closest("form")!.Submit();
        cut.WaitForAssertion(() => Assert.Contains("Created Green Tea", cut.Find("#DetailTable").TextContent), Wait);
        var id = cut.FindComponent<CreateItem>().Instance.ItemModel.Id;

        cut.WaitForAssertion(() => cut.Find("#TabItemCt1 #TaxRate option[value='TX12']"), Wait);
        cut.Find("#CPBeforeTax").Change("100");
        cut.Find("#PTax1In").Change("TX12");
        cut.WaitForAssertion(() => Assert.Equal(112m, decimal.Parse(cut.Find("#CPAfterTaxDv").TextContent)), Wait);
        cut.Find("#CPBeforeTax").Closest("form")!.Submit();
        cut.WaitForAssertion(async () => Assert.Equal(12m, (await Prices<itemcostprice>("ItemCostPrice/CPList", id)).Single().TaxAmount11), Wait);

        // The cost form also copies its tax to the sale tax (SamePurchaseSaleTax) and then works out the (still empty) selling price.
        cut.WaitForAssertion(() => Assert.Equal(0m, cut.FindComponent<CreateItem>().Instance.ItemModel.SRPAfterTax), Wait);
        cut.WaitForAssertion(() => cut.Find("#TabItemCt2 #TaxRate option[value='TX05']"), Wait);
        cut.Find("#STax1In").Change("TX05");
        await cut.InvokeAsync(() =>
        {
            cut.Find("#SRPAfterTax").Change("210");
            cut.Find("#SRPAfterTax").Blur();
        });
        cut.WaitForAssertion(() => Assert.Equal(200m, decimal.Parse(cut.Find("#SRPBeforeTaxDv").TextContent)), Wait);
        cut.Find("#SRPAfterTax").Closest("form")!.Submit();
        cut.WaitForAssertion(async () =>
        {
            var sp = (await Prices<itemsellingprice>("ItemSellingPrice/SPList", id)).Single();
            Assert.Equal((200m, 210m, "TX05", 10m), (sp.SRPBeforeTax, sp.SRPAfterTax, sp.Fk_ItemTax_Name21, sp.TaxAmount21));
        }, Wait);
        Assert.Equal(12m, cut.FindComponent<CreateItem>().Instance.ItemModel.TaxRate11);

        cut.Find("#TabItemCt3 form").Submit();
        cut.WaitForAssertion(() => cut.FindComponent<ItemImageUpload>(), Wait);
    }

    [Fact]
    public async Task EditItem_LoadsTheItemAndItsPriceHistory_AndAHistoryRowsEditLoadsThatPrice()
    {
        var cut = await SignInAndOpen("indexitem/item/C1001");
        var item = await NewItem("Edited Black Tea", 100, 150);
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/edititem/item/C1001/{item.Id}");

        cut.WaitForAssertion(() =>
        {
            Assert.Equal("Edited Black Tea", cut.Find("#SearchItem").GetAttribute("value"));
            Assert.Equal("150", cut.Find("#CPBeforeTax").GetAttribute("value"));
            Assert.Equal(2, cut.FindAll("#TabItemIndexCt4 a[id='EditBtn-item.Id']").Count);
            Assert.Single(cut.FindAll("#TabItemIndexCt5 a[id='EditBtn-item.Id']"));
        }, Wait);
        PriceListSearchesKeepToTheItem(cut, costRows: 2, sellingRows: 1);
        TableSearchOffline(cut, "#TabItemIndexCt4 ");
        TableSearchOffline(cut, "#TabItemIndexCt5 ");
        await cut.InvokeAsync(() => cut.Find("#SRPAfterTax").Change("0"));
        await cut.InvokeAsync(() => cut.Find("#TabItemIndexCt5 a[id='EditBtn-item.Id']").Click());
        cut.WaitForAssertion(() => Assert.Equal("210", cut.Find("#SRPAfterTax").GetAttribute("value")), Wait);

        await cut.InvokeAsync(() => cut.FindAll("#TabItemIndexCt4 a[id='EditBtn-item.Id']").Last().Click());
        cut.WaitForAssertion(() => Assert.Equal("100", cut.Find("#CPBeforeTax").GetAttribute("value")), Wait);
        await Task.Delay(500); // the loaded price's own calculations settle first, as they do before a user types
        await cut.InvokeAsync(() => cut.Find("#CPBeforeTax").Change("120"));
        await cut.InvokeAsync(() => cut.Find("#CPBeforeTax").Closest("form")!.Submit());
        cut.WaitForAssertion(async () => Assert.Equal(new decimal?[] { 150, 120 },
            (await Prices<itemcostprice>("ItemCostPrice/CPList", item.Id)).Select(p => p.CPBeforeTax)), Wait);
        cut.WaitForAssertion(() => Assert.Contains("120", cut.Find("#TabItemIndexCt4 #IndexTable").TextContent), Wait);
    }

    [Fact]
    public async Task ItemImages_UploadStoresAndListsTheFile_AndDeleteRemovesIt()
    {
        var cut = await SignInAndOpen("indexitem/item/C1001");
        var item = await NewItem("Image Tea");
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/edititem/item/C1001/{item.Id}");
        var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        cut.WaitForAssertion(() => Assert.Equal("Image Tea", cut.Find("#SearchItem").GetAttribute("value")), Wait);

        cut.WaitForAssertion(() => cut.FindComponent<ItemImageUpload>().FindComponent<InputFile>()
            .UploadFiles(InputFileContent.CreateFromBinary(png, "tea.png", contentType: "image/png")), Wait);
        await cut.InvokeAsync(() => cut.FindComponent<ItemImageUpload>().FindAll("button").Single(b => b.TextContent.Contains("Upload")).Click());

        cut.WaitForAssertion(() =>
        {
            Assert.Empty(cut.FindAll(".UploadFile"));
            Assert.Single(cut.FindAll("#TabItemIndexCt2 img"));
        }, Wait);
        var url = cut.Find("#TabItemIndexCt2 img").GetAttribute("src");
        Assert.Equal(png, await Api.CreateClient().GetByteArrayAsync(url));

        await cut.InvokeAsync(() => cut.Find("#TabItemIndexCt2 button").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#TabItemIndexCt2 img")), Wait);
        Assert.False((await Api.CreateClient().GetAsync(url)).IsSuccessStatusCode);
    }

    [Fact]
    public void CostPrice_AppliesTaxesInOrderOnTheDiscountedPrice_BothWays()
    {
        var form = new CreateOrEditItem2();
        item Cost() => new()
        {
            CalCPBeforetax = true, CPBeforeTax = 1000, AmountDiscountPurchase = 50, CashDiscountPurchase = 2, SchemePurchase = 3,
            TaxRate11 = 10, TaxOrder11 = 1, TaxRate12 = 5, TaxOrder12 = 2, TaxRate13 = 2, TaxOrder13 = 3
        };

        var cp = form.GetItemCP(Cost());
        // 950 × 0.95 = 902.5; × 1.10 × 1.05 × 1.02
        Assert.Equal((1063.24m, 90.25m, 49.64m, 20.76m), (cp.CPAfterTax.Value, cp.TaxAmount11.Value, cp.TaxAmount12.Value, cp.TaxAmount13.Value));
        Assert.Equal((30m, 20m), (cp.SchemePurchaseAmt.Value, cp.CashDiscountPurchaseAmt.Value));

        var back = Cost();
        back.CalCPBeforetax = false;
        back.CPAfterTax = 1063.24m;
        Assert.Equal(1000m, form.GetItemCP(back).CPBeforeTax);
    }

    [Fact]
    public void SellingPrice_AppliesTradeCashAndAmountDiscountsThenTaxesInOrder_BothWays()
    {
        var form = new CreateOrEditItem3();
        var sp = form.GetItemSP(new item
        {
            CalSPBeforeTax = true, SRPBeforeTax = 200, SellingAmountDiscount = 20, SellingTradeDiscount = 5, SPCashDisc = 5,
            TaxRate21 = 12, TaxOrder21 = 1, TaxRate22 = 1, TaxOrder22 = 2
        });
        // 180 × 0.90 = 162; × 1.12 × 1.01
        Assert.Equal((183.25m, 19.44m, 1.81m), (sp.SRPAfterTax.Value, sp.TaxAmount21.Value, sp.TaxAmount22.Value));
        Assert.Equal((10m, 10m), (sp.SellingTradeDiscountAmt.Value, sp.SPCashDiscAmt.Value));

        var back = form.GetItemSP(new item { SRPAfterTax = 224, TaxRate21 = 12, TaxOrder21 = 1 });
        Assert.Equal(200m, back.SRPBeforeTax);
    }

    [Fact]
    public void ImagePicker_TakesAtMostFiveImagesOfUpTo20MB_AndRefusesOtherTypes()
    {
        List<CsUploadImages> files = new();
        var cut = Render<GenericImageUpload>(p => p
            .Add(x => x.Files, files)
            .Add(x => x.FilesChanged, f => files = f)
            .Add(x => x.MaxFileCount, 5)
            .Add(x => x.MaxFileSize, 20971520)
            .Add(x => x.AllowedTypes, new[] { "image/" }));

        cut.FindComponent<InputFile>().UploadFiles(
            InputFileContent.CreateFromBinary(new byte[20971521], "big.jpg", contentType: "image/jpeg"),
            InputFileContent.CreateFromText("x", "notes.txt", contentType: "text/plain"),
            InputFileContent.CreateFromBinary(new byte[10], "a.png", contentType: "image/png"),
            InputFileContent.CreateFromBinary(new byte[10], "b.png", contentType: "image/png"));
        Assert.Equal(new[] { "a.png", "b.png" }, files.Select(f => f.File.Name));
        Assert.All(files, f => Assert.Equal(UploadStatus.Pending, f.Status));
        Assert.Equal(2, cut.FindAll(".UploadError").Count);

        cut.Render(p => p.Add(x => x.Files, files));
        cut.FindComponents<InputFile>().Last().UploadFiles(Enumerable.Range(1, 4)
            .Select(i => InputFileContent.CreateFromBinary(new byte[10], $"c{i}.png", contentType: "image/png")).ToArray());
        Assert.Equal(5, files.Count);
        Assert.Contains("c4.png: at most 5 files.", cut.Find(".UploadError").TextContent);
    }
}
