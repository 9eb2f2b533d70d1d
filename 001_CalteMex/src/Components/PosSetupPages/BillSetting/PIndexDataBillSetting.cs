using CalteMex.Components.PosSetupPages.Tax;

namespace CalteMex.Components.PosSetupPages.BillSetting
{
    /// <summary>
    /// Bill setting list grid: the tax grid with its paging, searches, row and bulk actions, whose
    /// Reset and Edit lead to the bill setting pages.
    /// </summary>
    public class PIndexDataBillSetting<TModel> : PIndexDataTax<TModel>
    {
        protected override string IndexPage => "indexbillsetting";
        protected override string EditPage => "editbillsetting";
    }
}
