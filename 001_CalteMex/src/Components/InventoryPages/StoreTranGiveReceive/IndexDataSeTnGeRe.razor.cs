using CalteMex.Components.InventoryPages.StoreStockTransaction;
using Microsoft.AspNetCore.Components;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    /// <summary>
    /// The give or receive list grid: the stock transaction grid on store transactions of one kind
    /// (TranType "trangive" or "tranreceive"; none = both, as in the customer's ledger).
    /// </summary>
    public class IndexDataSeTnGeRe<TModel> : IndexDataSkTn<TModel>
    {
        [Parameter] public string TranType { get; set; }

        /// <summary>
        /// The list page of this kind; without a kind the list stays where it is.
        /// </summary>
        protected override void NavigateToIndex()
        {
            if (string.IsNullOrEmpty(TranType))
                base.NavigateToIndex();
            else
                Nav.NavigateTo($"/storeindex/{ClassName}/{comp.Id}/{TranType}?module={LayoutState.ActiveModule}");
        }

        protected override string AllDataUrl => $"{ClassName}/Index/{comp.Id}/0/0/false?TranType={TranType}";
    }
}
