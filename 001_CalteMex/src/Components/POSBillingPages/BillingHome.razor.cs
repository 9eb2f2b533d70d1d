using System.Net.Http.Json;
using CalteMex.Components.PosSetupPages;
using CalteMex.Models;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PelmeNia.Pagination;

namespace CalteMex.Components.POSBillingPages;

/// <summary>
/// The billing module's home: sets the PosBilling module, so its side menu shows, and offers the
/// company's POSes (each opens its billing screen) and the bills list.
/// </summary>
[Route("/billinghome/{CompId}/{AppModuleId}")]
public class BillingHome : PosSetupHome
{
    protected override CsSideNavModule Module => CsSideNavModule.PosBilling;
    protected override string Title => "Billing Area";

    private List<pos> _posList;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"Hg PgLtRt10 Wh100p BrRs15\"><div class=\"CrWe HgCn\"><h1 class=\"FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32\">" + Title + "</h1></div></div>");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "DyFx FxWp Gp5 Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");
        builder.AddAttribute(3, "style", "min-height:90vh;align-content:flex-start;");
        if (_posList == null)
        {
            builder.AddMarkupContent(4, "<p>Loading data...</p>");
        }
        else
        {
            foreach (var pos in _posList)
            {
                // The billing screen takes the POS's default price list and store from the POS.
                builder.OpenElement(5, "a");
                builder.AddAttribute(6, "class", "PosTile FxWhFl25 Br1 CrBrTe BrRs10 Pg10 CrurPr HrTmSeo94 CrBdWe");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    Nav.NavigateTo($"/createretail/billing/{comp.Id}/{pos.Id}/{pos.Fk_ItemPriceType_Name}/{pos.Fk_Store_Name}/{AppModuleId}?module=PosBilling")));
                builder.AddMarkupContent(8, "<i class=\"CT-PointofSaleLine FtSe25\"></i> ");
                builder.OpenElement(9, "h3");
                builder.AddContent(10, pos.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenElement(11, "a");
            builder.AddAttribute(12, "class", "BillsTile FxWhFl25 Br1 CrBrTe BrRs10 Pg10 CrurPr HrTmSeo94 CrBdWe");
            builder.AddAttribute(13, "href", $"/indexretail/billcustomerinfo/{comp.Id}/{AppModuleId}?module=PosBilling");
            builder.AddMarkupContent(14, "<i class=\"CT-BillLine FtSe25\"></i> <h3>Bills</h3>");
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override void OnAuthReady()
    {
        base.OnAuthReady();
        LoadPosList();
    }

    /// <summary>
    /// The company's POSes (all rows of its POS list). Read from the route's CompId, which is set
    /// before this can run from OnInitialized.
    /// </summary>
    private async Task LoadPosList()
    {
        var client = await ApiFactory.CreateClient("APIPos");
        var result = await client.GetFromJsonAsync<GenericPagedResult<pos>>($"Pos/Index/{CompId}/0/0/false");
        _posList = result?.ListDataResult ?? new List<pos>();
        await InvokeAsync(StateHasChanged);
    }
}
