using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using CalteMex.Components.POSBillingPages.BillingCommonPages;
using CalteMex.Components.POSBillingPages.InvRetail;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: retail billing — the billing home, the billing screen (lines, hold, void, payments,
/// printed bills) and the bills list. The stand-in's POS BLPOS1 has every bill-setting option on
/// and applies taxes in sequence; BLIT1 sells at 200 before tax with 10 off, 5% trade and 2% cash
/// discount, 12% then 5% tax; BLIT2 at 590 after 18% tax.
/// </summary>
public class BillingTests : AppTest
{
    public BillingTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private const string Screen = "createretail/billing/C1001/BLPOS1/PT1/ST1/PA3";

    private NavigationManager Nav => Services.GetRequiredService<NavigationManager>();

    private async Task<HttpClient> Http() => await Services.GetRequiredService<IApiPathFactory>().CreateClient("APIPos");

    private async Task<billing> Bill(string id) => await (await Http()).GetFromJsonAsync<billing>($"InvRetail/Details/{id}/C1001");

    private async Task<decimal> Stock(string id) =>
        (await (await Http()).GetFromJsonAsync<GenericPagedResult<storeitem>>("storeitem/Index/C1001/0/0/false")).ListDataResult.Single(s => s.Id == id).StoreItemQuantity!.Value;

    /// <summary>Posts one entry line as the billing screen does.</summary>
    private async Task<billing> Add(string billId, string item, decimal qty, Action<billing> more = null)
    {
        var line = new billing { Fk_BillCustomerInfo_Id = billId, Fk_Item_Name = item, ItemQty = qty, CompId = "C1001", PosId = "BLPOS1", PosStoreId = "ST1", Fk_ItemPriceType_Name = "PT1" };
        more?.Invoke(line);
        var response = await (await Http()).PostAsJsonAsync("InvRetail/Create", line);
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        return await response.Content.ReadFromJsonAsync<billing>();
    }

    /// <summary>Signs in, then opens the billing screen of BLPOS1 with its settings loaded.</summary>
    private async Task<IRenderedComponent<Components.Routes>> OpenScreen()
    {
        var cut = await SignInAndOpen();
        Nav.NavigateTo("/" + Screen);
        cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#ItemDiscountPer")), Wait);
        return cut;
    }

    /// <summary>Opens the billing screen of BLPOS1 (or goes on on it) and enters an item by its code and quantities, then Add.</summary>
    private async Task<IRenderedComponent<Components.Routes>> ScreenWithLine(string code, string qty, string free = null, IRenderedComponent<Components.Routes> cut = null)
    {
        cut ??= await OpenScreen();
        await cut.InvokeAsync(() => cut.Find("#ItemCode").Input(code));
        cut.WaitForAssertion(() => Assert.Equal(code, cut.FindComponent<CreateOrEditRl1>().Instance.Model.ItemCode), Wait);
        await cut.InvokeAsync(() => cut.Find("#ItemQty").Change(qty));
        if (free != null) await cut.InvokeAsync(() => cut.Find("#ItemQtyFree").Change(free));
        cut.Find("#ItemQty").Closest("form")!.Submit();
        cut.WaitForAssertion(() =>
        {
            Assert.NotNull(BillId(cut));
            Assert.Contains(code, cut.Find("#TabItemIndexCt1").TextContent);
        }, Wait);
        return cut;
    }

    private static decimal Total(IRenderedComponent<Components.Routes> cut) => decimal.Parse(cut.Find("#NetBillAmount").TextContent);

    private static bool HasCell(IElement row, string text) => row.QuerySelectorAll("td").Any(td => td.TextContent.Trim() == text);

    private static IElement LineRow(IRenderedComponent<Components.Routes> cut, string code) =>
        cut.FindAll("#TabItemIndexCt1 tbody tr").First(r => r.TextContent.Contains(code));

    private static string BillId(IRenderedComponent<Components.Routes> cut) =>
        cut.FindComponent<CreateOrEditRl1>().Instance.Model.Fk_BillCustomerInfo_Id;

    /// <summary>Waits for the blank bill the screen starts after a bill is done (settings reloaded).</summary>
    private static void NewBill(IRenderedComponent<Components.Routes> cut) => cut.WaitForAssertion(() =>
    {
        var model = cut.FindComponent<CreateOrEditRl1>().Instance.Model;
        Assert.True(model.Fk_BillCustomerInfo_Id == null && model.ShowItemWiseDiscount);
    }, Wait);

    [Fact]
    public async Task Home_OffersTheCompanysPoses_AndAPosOpensItsBillingScreenWithItsSettings()
    {
        var cut = await SignInAndOpen("billinghome/C1001/PA3");

        cut.WaitForAssertion(() => Assert.Equal("/indexretail/billcustomerinfo/C1001/PA3?module=PosBilling", cut.Find("a.BillsTile").GetAttribute("href")), Wait);
        Assert.Contains(cut.FindAll("a.PosTile"), a => a.TextContent.Contains("Main Counter"));
        await cut.InvokeAsync(() => cut.FindAll("a.PosTile").First(a => a.TextContent.Contains("Billing Counter")).Click());

        Assert.EndsWith("/createretail/billing/C1001/BLPOS1/PT1/ST1/PA3?module=PosBilling", Nav.Uri);
        cut.WaitForAssertion(() =>
        {
            foreach (var id in new[] { "SearchCustomer", "Fk_SalesPerson_UserName", "ItemDiscountPer", "ItemDiscountAmt", "CustomPriceAT", "ItemQtyFree" })
                Assert.NotNull(cut.Find("#" + id));
            Assert.Contains("Asha Owner", cut.Find("#Fk_SalesPerson_UserName").TextContent);
        }, Wait);
    }

    [Fact]
    public async Task Lines_ByCodeAndByName_WithCustomerSalesPersonFreeQtyDiscountAndCustomPrice_AndPlusMinusDeleteFollowTheTotal()
    {
        var cut = await OpenScreen();
        var form = cut.FindComponent<CreateOrEditRl1>();
        // The script raises the box's change on a pick before it calls back; the price type stays.
        await cut.InvokeAsync(() => cut.Find("#SearchCustomer").Change("Meena Traders"));
        await form.InvokeAsync(() => form.Instance.OnCustomerSelected(new("INV-CU1", "Meena Traders")));
        Assert.Equal("PT1", form.Instance.Model.Fk_ItemPriceType_Name);
        // The customer's tab: given, returned and the balance of what was given less what came back.
        var counts = cut.FindAll("#TabItemIndexCt6 td").Skip(1).Select(td => decimal.Parse(td.TextContent)).ToList();
        Assert.Equal(counts[0] - counts[1], counts[2]);
        await cut.InvokeAsync(() => cut.Find("#Fk_SalesPerson_UserName").Change("U1001"));
        await cut.InvokeAsync(() => cut.Find("#ItemDiscountPer").Change("10"));
        await ScreenWithLine("9101", "2", "1", cut);

        // 200 − 10 − 5% − 2% = 176.70, − 10% = 159.03; + 12% (19.08) + 5% of 112% (8.91) = 187.02 a unit.
        Assert.Equal(374.04m, Total(cut));
        var id = BillId(cut);
        var stored = await Bill(id);
        Assert.Equal(("Meena Traders", "Asha Owner"), (stored.TblBillCustomerInfo.CustomerName, stored.TblBillCustomerInfo.SalesPerson));
        Assert.Equal((2m, 1m, 17.67m), (stored.TblBillCustomerItemlist[0].ItemQty, stored.TblBillCustomerItemlist[0].ItemQtyFree, stored.TblBillCustomerItemlist[0].DiscItemAmt));

        // By name (the autocomplete's pick), at a custom price of 472 after tax: 400 before 18% tax.
        await form.InvokeAsync(() => form.Instance.OnItemSelected(new("BLIT2", "Ghee 1L")));
        await cut.InvokeAsync(() => cut.Find("#CustomPriceAT").Change("472"));
        await cut.InvokeAsync(() => cut.Find("#ItemQty").Change("1"));
        cut.Find("#ItemQty").Closest("form")!.Submit();
        cut.WaitForAssertion(() => Assert.Equal(846.04m, Total(cut)), Wait);
        Assert.Equal(id, BillId(cut));

        await cut.InvokeAsync(() => LineRow(cut, "9101").QuerySelector("i.CT-PlusLine")!.ParentElement!.Click());
        cut.WaitForAssertion(() => Assert.Equal(1033.06m, Total(cut)), Wait);
        await cut.InvokeAsync(() => LineRow(cut, "9102").QuerySelector("i.CT-MinuLine")!.ParentElement!.Click());
        cut.WaitForAssertion(() => Assert.Equal(561.06m, Total(cut)), Wait);
        await cut.InvokeAsync(() => LineRow(cut, "9101").QuerySelector("i.CT-DeletePageSolid")!.ParentElement!.Click());
        cut.WaitForAssertion(() => Assert.Equal(0m, Total(cut)), Wait);

        // The row versions of +/− and delete went back with the next Add.
        await cut.InvokeAsync(() => cut.Find("#ItemCode").Input("9102"));
        cut.WaitForAssertion(() => Assert.Equal("9102", form.Instance.Model.ItemCode), Wait);
        await cut.InvokeAsync(() => cut.Find("#ItemQty").Change("1"));
        cut.Find("#ItemQty").Closest("form")!.Submit();
        cut.WaitForAssertion(() => Assert.Equal(472m, Total(cut)), Wait);
        Assert.Single((await Bill(id)).TblBillCustomerItemlist);
    }

    [Fact]
    public async Task HoldAndVoid_SetTheBillStatus_AndTheScreenStartsANewBill()
    {
        var cut = await ScreenWithLine("9102", "1");
        var held = BillId(cut);
        await cut.InvokeAsync(() => cut.Find("button[data-tooltip=Hold]").Click());
        NewBill(cut);
        Assert.Equal("Hold", (await Bill(held)).TblBillCustomerInfo.BillStatus);

        await ScreenWithLine("9102", "1", cut: cut);
        var voided = BillId(cut);
        Assert.NotEqual(held, voided);
        await cut.InvokeAsync(() => cut.Find("button[data-tooltip=Cancel]").Click());
        NewBill(cut);
        Assert.Equal("Void", (await Bill(voided)).TblBillCustomerInfo.BillStatus);
    }

    [Fact]
    public async Task CashPayWithPrint_CompletesThePrintsTheBill_AndTakesSoldAndFreeQtyOutOfTheStore()
    {
        var cut = await OpenScreen();
        var before = await Stock("BLSI1");
        await ScreenWithLine("9101", "2", "1", cut);
        var id = BillId(cut);
        Assert.Contains($"Main Store{before}", cut.Find("#ItemInventoryTable").TextContent);

        await cut.InvokeAsync(() => cut.Find("button[data-tooltip='Cash Pay (Print & Complete Bill)']").Click());

        cut.WaitForAssertion(() => Assert.Contains("Paid", cut.FindComponent<PBillThinFormat>().Find("#BillTypeinPrint").TextContent), Wait);
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("printDiv"), Wait);
        var info = (await Bill(id)).TblBillCustomerInfo;
        Assert.Equal(("Completed", "Paid", info.BillAmount), (info.BillStatus, info.BillType, info.PaidAmount));
        Assert.Equal(before - 3, await Stock("BLSI1"));
        NewBill(cut);
    }

    [Fact]
    public async Task PartialPayment_InCashBankAndWallet_ThenCashPayOnly_PaysTheRestWithoutPrinting()
    {
        var cut = await ScreenWithLine("9102", "1");
        var id = BillId(cut);

        await cut.InvokeAsync(() => cut.Find("button[data-tooltip='Partial Payment']").Click());
        var popup = cut.FindComponent<PartialPayment>();
        cut.WaitForAssertion(() => Assert.Contains("590", popup.Markup), Wait);
        cut.WaitForAssertion(() => Assert.NotEmpty(popup.FindAll("#Fk_Lr_Wallet_Name option[value=WL1]")), Wait);
        // More than the bill's balance is refused, and the screen says so.
        await popup.InvokeAsync(() => popup.Find("#CashPayment").Change("600"));
        popup.Find("#CashPayment").Closest("form")!.Submit();
        cut.WaitForAssertion(() => Assert.Contains("balance of 590", (string)JSInterop.Invocations["PopUpError"].Single().Arguments[1]), Wait);
        await popup.InvokeAsync(() => popup.Find("#CashPayment").Change("100"));
        await popup.InvokeAsync(() => popup.Find("#BankPayment").Change("200"));
        await popup.InvokeAsync(() => popup.Find("#Fk_Lr_Bank_Name").Change("BK1"));
        await popup.InvokeAsync(() => popup.Find("#WalletPayment").Change("50"));
        await popup.InvokeAsync(() => popup.Find("#Fk_Lr_Wallet_Name").Change("WL1"));
        popup.Find("#CashPayment").Closest("form")!.Submit();
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("CT.CePpById"), Wait);
        Assert.Equal(350m, (await Bill(id)).TblBillCustomerInfo.PaidAmount);

        await cut.InvokeAsync(() => cut.Find("button[data-tooltip='Cash Pay (Only Bill Complete)']").Click());
        cut.WaitForAssertion(() => Assert.NotNull(cut.FindComponent<PBillThinFormat>()), Wait);
        var info = (await Bill(id)).TblBillCustomerInfo;
        Assert.Equal(("Completed", 590m), (info.BillStatus, info.PaidAmount));
        JSInterop.VerifyNotInvoke("printDiv");
    }

    [Fact]
    public async Task PrintedBill_FromTheListTab_SwitchesBetweenThermalAndA4_AndPrints()
    {
        var cut = await SignInAndOpen();
        var bill = await Add(null, "BLIT2", 2);
        bill = await Add(bill.TblBillCustomerInfo.Id, "BLIT1", 2, b => b.RowVersion = bill.TblBillCustomerInfo.RowVersion);
        await (await Http()).GetAsync($"InvRetail/CompleteBill/{bill.TblBillCustomerInfo.Id}/C1001/BLPOS1/ST1");
        Nav.NavigateTo("/" + Screen);
        cut.WaitForAssertion(() => cut.Find("#TabItemIndexCt2 #IndexTable").QuerySelectorAll("tbody tr")
            .First(r => HasCell(r, bill.TblBillCustomerInfo.FormattedInv)).QuerySelector("i.CT-DetailLine")!.ParentElement!.Click(), Wait);

        cut.WaitForAssertion(() => Assert.Contains("1595.60", cut.FindComponent<PBillThinFormat>().Find("#BTotalAmtFtSe").TextContent), Wait);
        await cut.InvokeAsync(() => cut.FindAll("#TabItemIndexCt5 div.Ht39").First(d => d.TextContent.Contains("A4")).Click());
        cut.WaitForAssertion(() =>
        {
            var a4 = cut.FindComponent<PBillA4Format>();
            Assert.Equal("1595.60", a4.Find("#BlAtNr").TextContent);
            Assert.Equal("One Thousand Five Hundred and Ninety-Five Rupees and Sixty Paise Only", a4.Find("#BlAtWd").TextContent);
            Assert.Contains("18%|GST 18%|₹90", a4.Find("#PrintInv").TextContent);
            // Honey's 12% tax and its second 5% tax (on the price grown by the 12%) are both in the break-up.
            Assert.Contains("@5%=396 CGST=10 SGST=10@12%=353 CGST=21 SGST=21@18%=1000", a4.Find("#BTaxBreakUp").TextContent);
        }, Wait);
        Assert.Empty(cut.FindComponents<PBillThinFormat>());

        await cut.InvokeAsync(() => cut.Find("#PrintBtn").Click());
        JSInterop.VerifyInvoke("printDiv");
        await cut.InvokeAsync(() => cut.FindAll("#TabItemIndexCt5 div.Ht39").First(d => d.TextContent.Contains("Thermal")).Click());
        cut.WaitForAssertion(() => Assert.NotNull(cut.FindComponent<PBillThinFormat>()), Wait);
    }

    [Fact]
    public async Task BillsList_ShowsBills_DetailShowsTheBill_StarMarks_AndEditOpensItAgainOnTheBillingScreen()
    {
        var cut = await SignInAndOpen();
        var bill = await Add(null, "BLIT1", 1);
        var inv = bill.TblBillCustomerInfo.FormattedInv;
        Nav.NavigateTo("/indexretail/billcustomerinfo/C1001/PA3");
        IElement Row() => Assert.Single(cut.FindAll("#IndexTable tbody tr"), r => HasCell(r, inv));
        cut.WaitForAssertion(() => Assert.Contains("Open", Row().TextContent), Wait);

        await cut.InvokeAsync(() => Row().QuerySelector("i.CT-DetailLine")!.ParentElement!.Click());
        cut.WaitForAssertion(() => Assert.Contains("Honey Jar 500g", cut.Find("#BillDetailPopUpDv").TextContent), Wait);

        await cut.InvokeAsync(() => Row().QuerySelector("i.CT-UnstarSolid")!.ParentElement!.Click());
        cut.WaitForAssertion(() => Assert.NotNull(Row().QuerySelector("i.CT-StarSolid")), Wait);

        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShFromDate").SetResult("2020-01-01");
        JSInterop.Setup<string>("GetInputValueById", i => (string)i.Arguments[0] == "ShToDate").SetResult("2020-01-31");
        await cut.InvokeAsync(() => cut.Find("#DateSearchID").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Date Search", cut.Find("#CommonPg").TextContent), Wait);
        // The result stays when the page renders again (here: the search opened once more).
        await cut.InvokeAsync(() => cut.Find("#SerachDataBtn").Click());
        await Task.Delay(300);
        Assert.DoesNotContain(cut.FindAll("#IndexTable tbody tr"), r => HasCell(r, inv));
        await cut.InvokeAsync(() => cut.Find("#DateList-BnID").Click());
        cut.WaitForAssertion(() => Assert.NotNull(Row()), Wait);
        TableSearchOffline(cut);

        await cut.InvokeAsync(() => Row().QuerySelector("i.CT-EditFileLine")!.ParentElement!.Click());
        Assert.Contains($"/editretail/billing/C1001/BLPOS1/PT1/ST1/{bill.TblBillCustomerInfo.Id}/PA3", Nav.Uri);
        cut.WaitForAssertion(() => Assert.Contains("9101", cut.Find("#TabItemIndexCt1").TextContent), Wait);
        await ScreenWithLine("9102", "1", cut: cut);
        Assert.Equal(2, (await Bill(bill.TblBillCustomerInfo.Id)).TblBillCustomerItemlist.Count);
        // Once held, the resumed bill makes way for a new one.
        await cut.InvokeAsync(() => cut.Find("button[data-tooltip=Hold]").Click());
        NewBill(cut);
        await ScreenWithLine("9102", "1", cut: cut);

        Nav.NavigateTo("/indexretail/billcustomerinfo/C1001/PA3");
        cut.WaitForAssertion(() => Assert.NotNull(Row()), Wait);
        JSInterop.Setup<List<string>>("getSelectedRows").SetResult(new() { bill.TblBillCustomerInfo.Id });
        await cut.InvokeAsync(() => cut.Find("#BulkDeleteBtnTemp").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain(cut.FindAll("#IndexTable tbody tr"), r => HasCell(r, inv)), Wait);
        await cut.InvokeAsync(() => cut.Find("#DeletePBtn").Click());
        cut.WaitForAssertion(() => Assert.NotNull(Row()), Wait);
    }
}
