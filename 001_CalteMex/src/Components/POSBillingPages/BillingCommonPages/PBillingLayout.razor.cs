/*
 * Sends bill-line edits for the bound bill to the billing API and redraws the page from the
 * server's reply. AddSubItem posts a quantity change and DeleteSingle requests removal of one item
 * line. Each shows a browser loader, sends its request through a client built from
 * GetApiName(ClassName), and on success replaces the bill's item list and header info on Model
 * with the returned bill. On failure, each maps the server's Message code to a JavaScript error
 * popup. Both methods read and write the shared Model, so the razor markup must supply it.
 */
using CalteMex;
using CalteMex.Components.Base;
using CalteMex.Models.OtherClass;
using CalteMex.Services;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Dynamic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;



namespace CalteMex.Components.POSBillingPages.BillingCommonPages;

public partial class PBillingLayout : BasePage
{
    /// <summary>
    /// Bill shared with the markup. Both handlers overwrite its TblBillCustomerItemlist and
    /// TblBillCustomerInfo, and AddSubItem reads TblBillCustomerInfo.RowVersion, so that object
    /// must be set before a quantity change.
    /// </summary>
    [Parameter] public billing Model { get; set; }

    /// <summary>
    /// Passed to GetApiName to choose which API the factory's client targets, so changing it
    /// redirects both requests.
    /// </summary>
    public string ClassName = "billing";

    /// <summary>
    /// Set to true after any successful edit and never reset in this class.
    /// </summary>
    private bool ShowDetail;

    /// <summary>
    /// Sends a quantity change for one item on the current bill. The razor passes +1 or -1, so
    /// ItemQty is a delta the server applies, not the new quantity. Discounts are sent as zero,
    /// and the bill's row version as last read.
    /// </summary>
    private async Task AddSubItem(string CrInfoId, string ItemId, decimal? ItemQty, string ItemCode, string BillNo, string Customer, string SalesPerson, string compid, string CompGid, string PosId, string PriceType, string StoreId)
    {
        billing model = new()
        {
            Fk_BillCustomerInfo_Id = CrInfoId,
            Fk_Item_Name = ItemId,
            ItemQty = ItemQty,
            ItemDiscountAmt = 0,
            ItemCode = ItemCode,
            BillNo = BillNo,
            Fk_SalesPerson_UserName = SalesPerson,
            ItemDiscountPer = 0,
            Fk_Lr_Customer_Name = Customer,
            CompGroupId = CompGid,
            CompId = compid,
            PosId = PosId,
            Fk_ItemPriceType_Name = PriceType,
            PosStoreId = StoreId,
            RowVersion = Model.TblBillCustomerInfo.RowVersion
        };
        // The loader is hidden on success and on every error branch.
        await JS.InvokeVoidAsync("ShowLoader");

        // The body is read into a stream before the status check so that either branch can
        // deserialize it.
        var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync("InvRetail/Create", model);
        var jsonData = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            // Case-insensitive matching lets camelCase JSON fill these properties. The null-ignore
            // setting only affects writing, so it changes nothing when reading.
            var x = await JsonSerializer.DeserializeAsync<billing>(jsonData,new JsonSerializerOptions
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            });
            // The server's copy replaces both parts, so the next AddSubItem sends the row version
            // from this reply.
            Model.TblBillCustomerItemlist = x.TblBillCustomerItemlist;
            Model.TblBillCustomerInfo = x.TblBillCustomerInfo;
            ShowDetail = true;

            // Here the loader is hidden before re-rendering. DeleteSingle re-renders first.
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();

        }
        else
        {
            await JS.InvokeVoidAsync("HideLoader");

            // The failure body is read as a Response, whose Message code picks the popup.
            var message = await JsonSerializer.DeserializeAsync<Response>(jsonData,new JsonSerializerOptions
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            });
            // Codes are compared by exact, case-sensitive string equality.
            if (message?.Message == "VerifedItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
            }
            else if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
            }
            else if (message?.Message == "DeleteStop" || message?.Message == "GlobalItem")
            {
                // Two different codes share this one message.
                await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
            }
            else
            {
                // Any other code, a null Message, or a null Response gets the generic popup.
                await JS.InvokeVoidAsync("PopUpError");
            }

        }

    }

    /// <summary>
    /// Asks the server to remove one item line using a GET request, sending no row version, then
    /// applies the same refresh and error mapping as AddSubItem.
    /// </summary>
    private async Task DeleteSingle(string CrItemId, string CrInfoId, string compid)
    {
        await JS.InvokeVoidAsync("ShowLoader");

        // The ids go into the path in this order: item id, bill info id, company id.
        var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"InvRetail/DeleteBillItem/{CrItemId}/{CrInfoId}/{compid}");
        var jsonData = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {

            var x = await JsonSerializer.DeserializeAsync<billing>(jsonData,new JsonSerializerOptions
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            });
            Model.TblBillCustomerItemlist = x.TblBillCustomerItemlist;
            Model.TblBillCustomerInfo = x.TblBillCustomerInfo;
            ShowDetail = true;
            // Re-renders before the loader is hidden, the reverse of AddSubItem's order.
            StateHasChanged();

            await JS.InvokeVoidAsync("HideLoader");


        }
        else
        {
            await JS.InvokeVoidAsync("HideLoader");

            // Same code-to-popup mapping as in AddSubItem, so a new server code must be added in
            // both places.
            var message = await JsonSerializer.DeserializeAsync<Response>(jsonData,new JsonSerializerOptions
            {
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            });
            if (message?.Message == "VerifedItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
            }
            else if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
            }
            else if (message?.Message == "DeleteStop" || message?.Message == "GlobalItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }


        }

    }


}
