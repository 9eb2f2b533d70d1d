using CalteMex.Components.PosSetupPages.MenuItemMap;

namespace CalteMex.Components.PosSetupPages.MenuSubCategory
{
    /// <summary>
    /// Menu sub-category list grid: the menu item map grid with its paging, searches, row and bulk
    /// actions, whose Reset and Edit lead to the menu sub-category pages.
    /// </summary>
    public class IndexDataMuSubCtg<TModel> : IndexDataMenuItemMap<TModel>
    {
        protected override string IndexPage => "indexmusubctg";
        protected override string EditPage => "editmusubctg";
    }
}
