using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using Bunit.Rendering;
using CalteMex.Components;
using CalteMex.Components.PosSetupPages.Discount;
using CalteMex.Components.PosSetupPages.MemberTypeCustomerMap;
using CalteMex.Components.PosSetupPages.MenuItemMap;
using CalteMex.Components.PosSetupPages.MenuSubCategory;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: POS setup — discounts, menu item maps, menu sub-categories, customers' membership types.
/// </summary>
public class Setup2Tests : AppTest
{
    public Setup2Tests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private async Task<HttpClient> Pos() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<List<T>> Stored<T>(string model, bool deleted = false) =>
        (await (await Pos()).GetFromJsonAsync<GenericPagedResult<T>>($"{model}/Index/C1001/0/0/{deleted}")).ListDataResult;

    private async Task<T> Create<T>(string model, T row) =>
        await (await (await Pos()).PostAsJsonAsync($"{model}/Create", row)).Content.ReadFromJsonAsync<T>();

    /// <summary>Signs in and opens the list, stores a row once it has loaded, and opens the list again.</summary>
    private async Task<(IRenderedComponent<Routes>, T)> OpenWith<T>(string list, string model, T row)
    {
        var cut = await SignInAndOpen(list);
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        await Settled();
        row = await Create(model, row);
        Services.GetRequiredService<NavigationManager>().NavigateTo("/" + list);
        return (cut, row);
    }

    /// <summary>Waits until the list stops loading (each load ends with InitTable).</summary>
    private async Task Settled()
    {
        for (int last = -1, now = 0; now != last; last = now, now = JSInterop.Invocations.Count(x => x.Identifier == "InitTable"))
            await Task.Delay(300);
    }

    /// <summary>
    /// Raises an event on the element of the latest render and waits for its handler; retried while the
    /// element is missing or a load re-rendered it in between.
    /// </summary>
    private static async Task Act(Func<IElement> element, Func<IElement, Task> raise)
    {
        for (var until = DateTime.Now + Wait; ; await Task.Delay(100))
            try { await raise(element()); return; }
            catch (Exception e) when (DateTime.Now < until && e is UnknownEventHandlerIdException or ElementNotFoundException or NullReferenceException or InvalidOperationException or ArgumentOutOfRangeException) { }
    }

    private static Task Click(Func<IElement> element) => Act(element, e => e.ClickAsync(new()));

    private static Task Change(Func<IElement> element, object value) => Act(element, e => e.ChangeAsync(value));

    private static Task Submit(IRenderedComponent<Routes> cut) => Act(() => cut.Find("button[type=submit]").Closest("form"), e => e.SubmitAsync(new()));

    private static IElement Row(IRenderedComponent<Routes> cut, string text) =>
        cut.FindAll("#IndexTable tbody tr").First(r => r.TextContent.Contains(text));

    [Fact]
    public async Task DiscountList_ShowsRows_KeepsThemWhenThePageRenders_DateSearchReadsAPagedReply_AndAddOpensTheDiscountForm()
    {
        JSInterop.Setup<string>("GetInputValueById", _ => true).SetResult("");
        var (cut, _) = await OpenWith("indexdiscount/discount/C1001", "discount", new discount { Name = "Happy Hour 10", DisPercentage = 10, CompId = "C1001" });
        cut.WaitForAssertion(() => Assert.Contains("Happy Hour 10", cut.Find("#IndexTable").TextContent), Wait);

        await Click(() => cut.Find("#SerachDataBtn"));
        Assert.Contains("Happy Hour 10", cut.Find("#IndexTable").TextContent);

        var page = cut.FindComponent<IndexDiscount>();
        await cut.InvokeAsync(() => page.Instance.SearchDateWiseData(25, 1));
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Markup), Wait);
        Assert.Contains("Happy Hour 10", cut.Find("#IndexTable").TextContent);
        await Click(() => cut.Find("#DateList-BnID"));
        cut.WaitForAssertion(() => Assert.DoesNotContain("Date Search", cut.Markup), Wait);

        await Click(() => cut.Find("#CreateBtn"));
        Assert.Contains("/creatediscount/discount/C1001", Uri);
    }

    [Fact]
    public async Task CreateDiscount_SavesATimeBoundAmountDiscountOfOnePos_AndTheListBesideShowsIt()
    {
        var cut = await SignInAndOpen("creatediscount/discount/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);

        var form = cut.FindComponent<CreateOrEditDiscount>();
        await Change(() => form.Find("input[placeholder=Header]"), false);
        cut.WaitForAssertion(() => Assert.Contains("Main Counter", form.Find("#PosId").TextContent), Wait);
        await Change(() => form.Find("#PosId"), "POS1");
        await Change(() => form.Find("input[placeholder=Name]"), "Monsoon Flat 50");
        await Change(() => form.FindAll("input[type=radio]")[1], "False");
        await Change(() => form.Find("#LtFromDate"), "2025-06-01");
        await Change(() => form.Find("#LtToDate"), "2025-06-30");
        await Change(() => form.FindAll("input[type=radio]")[3], "False");
        await Change(() => form.Find("input[placeholder=Amount]"), "50");
        await Submit(cut);

        cut.WaitForAssertion(() => Assert.Contains("Monsoon Flat 50", cut.Find("#IndexTable").TextContent), Wait);
        var saved = (await Stored<discount>("discount")).Single(d => d.Name == "Monsoon Flat 50");
        Assert.Equal((false, "POS1", false, new DateTime(2025, 6, 1), new DateTime(2025, 6, 30), false, 50m),
            (saved.GlobalDiscount, saved.PosId, saved.LifeTimeDis, saved.FromDate, saved.ToDate, saved.FlatAmtDis, saved.DisAmount));
    }

    [Fact]
    public async Task DiscountForm_PeriodShowsTheDatesOnlyWhenTimeBound_AndPercentOrAmountShowsOneBox()
    {
        var cut = await SignInAndOpen("creatediscount/discount/C1001");
        cut.WaitForAssertion(() => cut.FindComponent<CreateOrEditDiscount>(), Wait);
        var form = cut.FindComponent<CreateOrEditDiscount>();
        var radio = (int i) => form.FindAll("input[type=radio]")[i];
        Assert.Empty(form.FindAll("#LtFromDate"));
        Assert.Single(form.FindAll("input[placeholder=Percentage]"));
        Assert.Empty(form.FindAll("input[placeholder=Amount]"));

        await Change(() => radio(1), "False");
        Assert.False(form.Instance.Model.LifeTimeDis);
        Assert.Equal(2, form.FindAll("#LtFromDate, #LtToDate").Count);
        await Change(() => radio(0), "True");
        Assert.Empty(form.FindAll("#LtToDate"));

        await Change(() => radio(3), "False");
        Assert.False(form.Instance.Model.FlatAmtDis);
        Assert.Empty(form.FindAll("input[placeholder=Percentage]"));
        Assert.Single(form.FindAll("input[placeholder=Amount]"));
        await Change(() => radio(2), "True");
        Assert.True(form.Instance.Model.FlatAmtDis);
        Assert.Single(form.FindAll("input[placeholder=Percentage]"));
    }

    [Fact]
    public async Task EditDiscount_FromTheListsEdit_LoadsTheDatesAndSavesTheChange()
    {
        var (cut, row) = await OpenWith("indexdiscount/discount/C1001", "discount",
            new discount { Name = "Diwali 5", LifeTimeDis = false, FromDate = new DateTime(2025, 10, 20), ToDate = new DateTime(2025, 10, 25), DisPercentage = 5, CompId = "C1001" });
        await Click(() => Row(cut, "Diwali 5").QuerySelector("a[id^='EditBtn']"));
        Assert.Contains($"/editdiscount/discount/C1001/{row.Id}", Uri);

        cut.WaitForAssertion(() => Assert.Equal("Diwali 5", cut.FindComponent<CreateOrEditDiscount>().Find("input[placeholder=Name]").GetAttribute("value")), Wait);
        var form = cut.FindComponent<CreateOrEditDiscount>();
        Assert.Equal(new DateTime(2025, 10, 20), form.Instance.Model.FromDate);
        Assert.Single(form.FindAll("#LtToDate"));
        await Change(() => form.Find("input[placeholder=Percentage]"), "7.5");
        await Submit(cut);

        cut.WaitForAssertion(async () => Assert.Equal(7.5m, (await Stored<discount>("discount")).Single(d => d.Id == row.Id).DisPercentage), Wait);
    }

    [Fact]
    public async Task MenuItemMapList_DeletesToTheDeletedList_RevertsFromIt_AndItsTagLeadsBackToTheLiveList()
    {
        var (cut, row) = await OpenWith("indexmenuitemmap/menuitemmap/C1001", "menuitemmap", new menuitemmap { Fk_Item_Name = "IT1", Remarks = "S2 bin test", CompId = "C1001" });
        JSInterop.Setup<List<string>>("getSelectedRows").SetResult(new List<string> { row.Id });
        JSInterop.Setup<bool>("ShowConfirmationPopUp", _ => true).SetResult(true);
        cut.WaitForAssertion(() => Row(cut, "S2 bin test"), Wait);

        await Click(() => cut.Find("#BulkDeleteBtnTemp"));
        cut.WaitForAssertion(() => Assert.DoesNotContain("S2 bin test", cut.Find("#IndexTable").TextContent), Wait);
        await Click(() => cut.Find("#DeletePBtn"));
        cut.WaitForAssertion(() => Row(cut, "S2 bin test"), Wait);
        Assert.Contains("Deleted Data", cut.Markup);

        await Click(() => Row(cut, "S2 bin test").QuerySelector("a[id^='RevertBtn']"));
        cut.WaitForAssertion(() => Assert.DoesNotContain("S2 bin test", cut.Find("#IndexTable").TextContent), Wait);
        await Click(() => cut.Find("#DeletedDataList-BnID"));
        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Deleted Data", cut.Markup);
            Row(cut, "S2 bin test");
        }, Wait);
    }

    [Fact]
    public async Task CreateMenuItemMap_TakesMenuCategoryAndSubCategory_FindsTheItemByCode_AndSaves()
    {
        var cut = await SignInAndOpen("createmenuitemmap/menuitemmap/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        var form = cut.FindComponent<CreateOrEditMenuItemMap>();
        cut.WaitForAssertion(() => Assert.Contains("All Day Menu", form.FindAll("select")[0].TextContent), Wait);
        await Change(() => form.FindAll("select")[0], "MN1");
        await Change(() => form.FindAll("select")[1], "MC1");
        await Change(() => form.FindAll("select")[2], "MSC1");
        await Act(() => form.Find("#ItemCode"), e => e.InputAsync(new ChangeEventArgs { Value = "1002" }));
        Assert.Equal("Filter Coffee 500g", form.Find("#SearchItem").GetAttribute("value"));
        await Change(() => form.Find("input[placeholder=Remarks]"), "S2 coffee on menu");
        await Submit(cut);

        cut.WaitForAssertion(async () =>
        {
            var saved = (await Stored<menuitemmap>("menuitemmap")).Single(m => m.Remarks == "S2 coffee on menu");
            Assert.Equal(("IT2", "MN1", "MC1", "MSC1"), (saved.Fk_Item_Name, saved.Fk_Menu_Name, saved.Fk_MenuCategory_Name, saved.Fk_MenuSubCategory_Name));
        }, Wait);
        cut.WaitForAssertion(() => Row(cut, "S2 coffee on menu"), Wait);
    }

    [Fact]
    public async Task MenuItemMapForm_ANewMenuEmptiesTheCategoriesBelow_AndWithoutAnItemSaysItIsRequired()
    {
        var cut = await SignInAndOpen("createmenuitemmap/menuitemmap/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        var form = cut.FindComponent<CreateOrEditMenuItemMap>();
        var options = (int i) => form.FindAll("select")[i].QuerySelectorAll("option").Select(o => o.GetAttribute("value")).Where(v => v != "").ToList();
        cut.WaitForAssertion(() => Assert.Contains("MN1", options(0)), Wait);
        Assert.Empty(options(1));
        await Change(() => form.FindAll("select")[0], "MN1");
        Assert.Contains("MC1", options(1));
        await Change(() => form.FindAll("select")[1], "MC1");
        Assert.Contains("MSC1", options(2));
        await Change(() => form.FindAll("select")[2], "MSC1");

        await Change(() => form.FindAll("select")[0], "");
        Assert.Empty(options(1));
        Assert.Empty(options(2));
        Assert.Null(form.Instance.Model.Fk_MenuCategory_Name);
        Assert.Null(form.Instance.Model.Fk_MenuSubCategory_Name);

        await Submit(cut);
        cut.WaitForAssertion(() => Assert.Contains("This Field is Required!", form.Markup), Wait);
    }

    [Fact]
    public async Task MenuItemMapForm_FindsTheItemByName_AndAnUnknownCodeTakesNoItem()
    {
        var cut = await SignInAndOpen("createmenuitemmap/menuitemmap/C1001");
        cut.WaitForAssertion(() => cut.FindComponent<CreateOrEditMenuItemMap>(), Wait);
        var form = cut.FindComponent<CreateOrEditMenuItemMap>();

        await Act(() => form.Find("#ItemCode"), e => e.InputAsync(new ChangeEventArgs { Value = "99999" }));
        Assert.Null(form.Instance.Model.Fk_Item_Name);

        var found = await form.Instance.SearchItemNameUI("APIPos", "Item/SearchItemName?term=chips&CompId=C1001");
        Assert.Contains("Salted Chips 100g (1003)", System.Text.Json.JsonSerializer.Serialize(Assert.Single(found)));
        await cut.InvokeAsync(() => form.Instance.OnItemSelected(new("IT3", "Salted Chips 100g")));
        Assert.Equal(("IT3", "Salted Chips 100g", "1003"), (form.Instance.Model.Fk_Item_Name, form.Instance.Model.SearchItem, form.Instance.Model.ItemCode));
    }

    [Fact]
    public async Task EditMenuItemMap_FromTheListsEdit_ShowsTheChosenMenusAndSavesTheChange()
    {
        var (cut, row) = await OpenWith("indexmenuitemmap/menuitemmap/C1001", "menuitemmap",
            new menuitemmap { Fk_Item_Name = "IT1", SearchItem = "Masala Tea 250g", Fk_Menu_Name = "MN1", Fk_MenuCategory_Name = "MC1", Fk_MenuSubCategory_Name = "MSC1", Remarks = "S2 tea edit", CompId = "C1001" });
        await Click(() => Row(cut, "S2 tea edit").QuerySelector("a[id^='EditBtn']"));
        Assert.Contains($"/editmenuitemmap/menuitemmap/C1001/{row.Id}", Uri);

        cut.WaitForAssertion(() =>
        {
            var form = cut.FindComponent<CreateOrEditMenuItemMap>();
            Assert.Equal(new[] { "MN1", "MC1", "MSC1" }, form.FindAll("select").Select(x => x.GetAttribute("value")));
            Assert.Contains("Tea & Coffee", form.FindAll("select")[2].TextContent);
        }, Wait);
        await Change(() => cut.FindComponent<CreateOrEditMenuItemMap>().Find("input[placeholder=Display_Count]"), "4");
        await Submit(cut);

        cut.WaitForAssertion(async () => Assert.Equal(4, (await Stored<menuitemmap>("menuitemmap")).Single(m => m.Id == row.Id).DisplayCount), Wait);
    }

    [Fact]
    public async Task MenuSubCategoryList_ShowsItsTable_KeepsAFilterSearchWhenThePageRenders_AndLeadsToBulkCreateAndEdit()
    {
        var (cut, row) = await OpenWith("indexmusubctg/menusubcategory/C1001", "menusubcategory",
            new menusubcategory { Fk_Menu_Name = "MN1", Fk_MenuCategory_Name = "MC1", Name = "S2 Cold Brews", CompId = "C1001" });
        cut.WaitForAssertion(() => Row(cut, "S2 Cold Brews"), Wait);
        Assert.Contains("Tea & Coffee", cut.Find("#IndexTable").TextContent);

        await Change(() => cut.Find("#SearchInputOpt"), "Name");
        await Click(() => cut.Find("#SearchInputOpt").ParentElement!.QuerySelector("button"));
        await Change(() => cut.Find("#SearchInputDiv input[placeholder=Menu_Sub_Category]"), "Cold Brews");
        await cut.InvokeAsync(() => cut.FindComponent<IndexMuSubCtg>().Instance.SearchFilterWiseData(25, 1));
        cut.WaitForAssertion(() => Assert.Contains("Filter Search", cut.Markup), Wait);
        await Click(() => cut.Find("#SerachDataBtn"));
        Assert.Contains("Filter Search", cut.Markup);
        Assert.DoesNotContain("Tea & Coffee", cut.Find("#IndexTable").TextContent);

        await Click(() => cut.Find("#CreateBulkBtn"));
        Assert.Contains("/createbulk/menusubcategory/C1001", Uri);
        Services.GetRequiredService<NavigationManager>().NavigateTo("/indexmusubctg/menusubcategory/C1001");
        await Click(() => Row(cut, "S2 Cold Brews").QuerySelector("a[id^='EditBtn']"));
        Assert.Contains($"/editmusubctg/menusubcategory/C1001/{row.Id}", Uri);
    }

    [Fact]
    public async Task CreateMenuSubCategory_TakesMenuAndCategory_SavesTheName_AndTheListBesideShowsIt()
    {
        var cut = await SignInAndOpen("createmusubctg/menusubcategory/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        var form = cut.FindComponent<CreateOrEditMuSubCtg>();
        cut.WaitForAssertion(() => Assert.Contains("All Day Menu", form.FindAll("select")[0].TextContent), Wait);
        await Change(() => form.FindAll("select")[0], "MN1");
        await Change(() => form.FindAll("select")[1], "MC1");
        await Change(() => form.Find("input[placeholder=Menu_Sub_Category]"), "S2 Herbal Teas");
        await Submit(cut);

        cut.WaitForAssertion(() => Row(cut, "S2 Herbal Teas"), Wait);
        var saved = (await Stored<menusubcategory>("menusubcategory")).Single(m => m.Name == "S2 Herbal Teas");
        Assert.Equal(("MN1", "MC1"), (saved.Fk_Menu_Name, saved.Fk_MenuCategory_Name));
    }

    [Fact]
    public async Task EditMenuSubCategory_LoadsTheRecordAndSavesTheNewName()
    {
        var (cut, row) = await OpenWith("indexmusubctg/menusubcategory/C1001", "menusubcategory",
            new menusubcategory { Fk_Menu_Name = "MN1", Fk_MenuCategory_Name = "MC1", Name = "S2 Iced Teas", CompId = "C1001" });
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/editmusubctg/menusubcategory/C1001/{row.Id}");
        cut.WaitForAssertion(() => Assert.Equal("S2 Iced Teas", cut.FindComponent<CreateOrEditMuSubCtg>().Find("input[placeholder=Menu_Sub_Category]").GetAttribute("value")), Wait);
        Assert.Equal("MC1", cut.FindComponent<CreateOrEditMuSubCtg>().FindAll("select")[1].GetAttribute("value"));

        await Change(() => cut.FindComponent<CreateOrEditMuSubCtg>().Find("input[placeholder=Menu_Sub_Category]"), "S2 Iced Teas & Coolers");
        await Submit(cut);
        cut.WaitForAssertion(async () => Assert.Equal("S2 Iced Teas & Coolers", (await Stored<menusubcategory>("menusubcategory")).Single(m => m.Id == row.Id).Name), Wait);
    }

    [Fact]
    public async Task MemberTypeList_ShowsTheCustomersTypes_KeepsADateSearchWhenThePageRenders_AndAddOpensTheCreatePage()
    {
        JSInterop.Setup<string>("GetInputValueById", _ => true).SetResult("");
        var (cut, _) = await OpenWith("indexcustomer/membershiptypecustomermap/C1001", "membershiptypecustomermap",
            new membershiptypecustomermap { Fk_Lr_Customer_Name = "S2CU2", SearchCustomer = "Anita Rao", Fk_MembershipType_Name = "S2MT2", MembershipType = "Silver Member", Fk_ItemPriceType_Name = "PT1", CreditLimit = 2000, Remarks = "S2 anita silver", CompId = "C1001" });
        cut.WaitForAssertion(() => Row(cut, "S2 anita silver"), Wait);

        await cut.InvokeAsync(() => cut.FindComponent<HIndexMrCrMap>().Instance.SearchDateWiseData(25, 1));
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Markup), Wait);
        await Click(() => cut.Find("#SerachDataBtn"));
        Assert.Contains("Date Search", cut.Markup);
        Row(cut, "S2 anita silver");

        await Click(() => cut.Find("#CreateBtn"));
        Assert.Contains("/createmembercustmermap/membershiptypecustomermap/C1001", Uri);
    }

    [Fact]
    public async Task CreateMemberType_FindsTheCustomerAndTheType_TakesTheTypesPriceType_AndSavesWithTheCreditLimit()
    {
        var cut = await SignInAndOpen("createmembercustmermap/membershiptypecustomermap/C1001");
        cut.WaitForAssertion(() => cut.Find("#IndexTable"), Wait);
        var form = cut.FindComponent<PCreateOrEditMrCrMap>();

        var customers = await form.Instance.SearchCustomerNameUI("APILedger", "Customer/SearchCustomer?term=ravi&CompId=C1001");
        Assert.Contains("Ravi Kumar (9800000001)", System.Text.Json.JsonSerializer.Serialize(Assert.Single(customers)));
        var types = await form.Instance.MembershipTypeNameUI("APIPos", "MembershipType/SearchMemberType?term=gold&CompId=C1001");
        Assert.Contains("\"countryId\":\"PT1\"", System.Text.Json.JsonSerializer.Serialize(Assert.Single(types)));
        await cut.InvokeAsync(() => form.Instance.OnCustomerSelected(new("S2CU1", "Ravi Kumar", null)));
        await cut.InvokeAsync(() => form.Instance.OnMembershipTypeSelected(new("S2MT1", "Gold Member", "PT1")));
        // Leaving a box that shows its pick raises its change; the pick stays.
        await Change(() => form.Find("#SearchCustomer"), "Ravi Kumar");
        await Change(() => form.Find("#MembershipType"), "Gold Member");
        await Change(() => form.Find("#CreditLimit"), "5000");
        await Change(() => form.Find("#Remarks"), "S2 ravi gold");
        await Submit(cut);

        cut.WaitForAssertion(() => Row(cut, "S2 ravi gold"), Wait);
        var saved = (await Stored<membershiptypecustomermap>("membershiptypecustomermap")).Single(m => m.Remarks == "S2 ravi gold");
        Assert.Equal(("S2CU1", "S2MT1", "PT1", 5000m), (saved.Fk_Lr_Customer_Name, saved.Fk_MembershipType_Name, saved.Fk_ItemPriceType_Name, saved.CreditLimit));
    }

    [Fact]
    public async Task EditMemberType_FromTheListsEdit_LoadsTheCustomerAndSavesTheNewCreditLimit()
    {
        var (cut, row) = await OpenWith("indexcustomer/membershiptypecustomermap/C1001", "membershiptypecustomermap",
            new membershiptypecustomermap { Fk_Lr_Customer_Name = "S2CU2", SearchCustomer = "Anita Rao", Fk_MembershipType_Name = "S2MT1", MembershipType = "Gold Member", Fk_ItemPriceType_Name = "PT1", CreditLimit = 1000, Remarks = "S2 anita edit", CompId = "C1001" });
        await Click(() => Row(cut, "S2 anita edit").QuerySelector("a[id^='EditBtn']"));
        Assert.Contains($"/editmembercustmermap/membershiptypecustomermap/C1001/{row.Id}", Uri);

        cut.WaitForAssertion(() => Assert.Equal("Anita Rao", cut.Find("#SearchCustomer").GetAttribute("value")), Wait);
        await Change(() => cut.Find("#CreditLimit"), "3500");
        await Submit(cut);
        cut.WaitForAssertion(async () => Assert.Equal(3500m, (await Stored<membershiptypecustomermap>("membershiptypecustomermap")).Single(m => m.Id == row.Id).CreditLimit), Wait);
    }

    [Theory]
    [InlineData("indexdiscount/discount/C1001", "discount", "{\"name\":\"S2 any pos\",\"globalDiscount\":false,\"flatAmtDis\":false,\"compId\":\"C1001\"}", "Name", "S2 any pos")]
    [InlineData("indexmenuitemmap/menuitemmap/C1001", "menuitemmap", "{\"fk_Item_Name\":\"IT2\",\"remarks\":\"S2 row acts\",\"compId\":\"C1001\"}", "Remarks", "S2 row acts")]
    [InlineData("indexmusubctg/menusubcategory/C1001", "menusubcategory", "{\"name\":\"S2 row acts\",\"compId\":\"C1001\"}", "Name", "S2 row acts")]
    [InlineData("indexcustomer/membershiptypecustomermap/C1001", "membershiptypecustomermap", "{\"remarks\":\"S2 row acts\",\"compId\":\"C1001\"}", "Remarks", "S2 row acts")]
    public async Task EachList_StarsARow_ShowsItsDetail_SearchesAColumn_PagesBy50_VerifiesInBulk_AndDownloadsAllAsCsv(string list, string model, string json, string column, string text)
    {
        var (cut, row) = await OpenWith(list, model, System.Text.Json.Nodes.JsonNode.Parse(json));
        var id = (string)row["id"];
        var line = () => Row(cut, text);
        cut.WaitForAssertion(() => line(), Wait);
        await Settled();

        await Click(() => line().QuerySelector($"a[id='StarMarkBtn-{id}']"));
        cut.WaitForAssertion(() => Assert.NotNull(line().QuerySelector($"a[id='UnstarMarkBtn-{id}']")), Wait);
        await Click(() => line().QuerySelector("a[id^='DetailBtn']"));
        cut.WaitForAssertion(() => Assert.Contains(text, cut.Find("#DetailShowDv").TextContent), Wait);

        await Change(() => cut.Find("#Ix" + column), text);
        await Click(() => cut.Find("#SearchRightSolidBtn"));
        cut.WaitForAssertion(() => { Assert.Contains("Table Search", cut.Markup); Assert.Single(cut.FindAll("#IndexTable tbody tr")); }, Wait);
        await Click(() => cut.Find("#TableList-BnID"));
        cut.WaitForAssertion(() => { Assert.DoesNotContain("Table Search", cut.Markup); line(); }, Wait);
        TableSearchOffline(cut);

        await Change(() => cut.FindAll("select").First(s => s.QuerySelector("option[value='50']") != null), "50");
        cut.WaitForAssertion(() => Assert.Equal("50", cut.Find("option[selected]").GetAttribute("value")), Wait);
        JSInterop.Setup<List<string>>("getSelectedRows").SetResult(new List<string> { id });
        await Click(() => cut.Find("#BulkVerifyBtn"));
        cut.WaitForAssertion(() => Assert.Null(line().QuerySelector("a[id^='EditBtn']")), Wait);
        await Click(() => cut.Find("#AllDownloadExcelBtn"));
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "downloadFileFromUrl"), Wait);
    }
}
