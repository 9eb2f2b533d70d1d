using CalteMex.Models.OtherClass;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.InventoryPages
{
    /// <summary>
    /// An item's stock per store (its store item rows), shown beside the item's detail.
    /// </summary>
    public class ItemInventory : ComponentBase
    {
        [Parameter] public List<CsInventory> Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16 MnTp10");
            builder.AddAttribute(2, "id", "ItemInventoryTable");
            builder.AddMarkupContent(3, "<thead class=\"CrBk Wh100p\"><tr class=\"Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt\"><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Store</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Quantity</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Min Stock</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Max Stock</th></tr></thead>");
            builder.OpenElement(4, "tbody");
            foreach (var inv in Model ?? new List<CsInventory>())
            {
                builder.OpenElement(5, "tr");
                foreach (var value in new object[] { inv.StoreName ?? inv.StoreId, inv.Quantity, inv.MinStock, inv.MaxStock })
                {
                    builder.OpenElement(6, "td");
                    builder.AddAttribute(7, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(8, value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
