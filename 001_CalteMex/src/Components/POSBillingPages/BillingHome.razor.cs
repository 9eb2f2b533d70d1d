using CalteMex.Components.PosSetupPages;
using CalteMex.Models;
using Microsoft.AspNetCore.Components;

namespace CalteMex.Components.POSBillingPages;

/// <summary>
/// The billing module's home: sets the PosBilling module, so its side menu shows.
/// </summary>
[Route("/billinghome/{CompId}/{AppModuleId}")]
public class BillingHome : PosSetupHome
{
    protected override CsSideNavModule Module => CsSideNavModule.PosBilling;
    protected override string Title => "Billing Area";
}
