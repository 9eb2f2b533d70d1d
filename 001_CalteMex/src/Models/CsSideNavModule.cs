/*
 * Names the side-navigation module sections, with None as the default.
 */
namespace CalteMex.Models
{
    public enum CsSideNavModule
    {
        None,
        AppModule,
        Inventory,
        PosSetup,
        PosBilling
    }

}
