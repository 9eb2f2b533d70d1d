using CalteMex.Components.InventoryPages.StoreTranGiveReceive;

namespace CalteMex.Components.InventoryPages.StoreTranIssueReceive
{
    /// <summary>
    /// The issue/receive list grid: the give/receive grid, one kind per TranType.
    /// </summary>
    public class IndexDataStIR<TModel> : IndexDataSeTnGeRe<TModel>
    {
    }
}
