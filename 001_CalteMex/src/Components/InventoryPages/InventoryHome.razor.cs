using CalteMex.Components.PosSetupPages;
using CalteMex.Models;
using Microsoft.AspNetCore.Components;

namespace CalteMex.Components.InventoryPages;

/// <summary>
/// The inventory module's home: sets the Inventory module, so its side menu shows.
/// </summary>
[Route("/inventoryhome/{CompId}/{AppModuleId}")]
public class InventoryHome : PosSetupHome
{
    protected override CsSideNavModule Module => CsSideNavModule.Inventory;
    protected override string Title => "Inventory Area";
}
