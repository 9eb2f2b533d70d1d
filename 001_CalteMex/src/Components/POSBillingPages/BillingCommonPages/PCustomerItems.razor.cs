using CalteMex.Models.OtherClass;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.POSBillingPages.BillingCommonPages
{
    /// <summary>
    /// The chosen customer's returnable items: given, received back and still with the customer.
    /// </summary>
    public class PCustomerItems : ComponentBase
    {
        [Parameter] public List<CsCustomerItem> Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.AddAttribute(2, "id", "CustomerItemTable");
            builder.AddMarkupContent(3, "<thead class=\"CrBk Wh100p\"><tr class=\"Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt\"><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Item</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Given</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Returned</th><th class=\"Br1 CrBrTe90Lt Pg5 TtAnLt\">Balance</th></tr></thead>");
            builder.OpenElement(4, "tbody");
            if (Model == null || Model.Count == 0)
            {
                builder.AddMarkupContent(5, "<tr><td colspan=\"4\" class=\"Pg10 TtAnCr\">No returnable items with this customer.</td></tr>");
            }
            foreach (var item in Model ?? new List<CsCustomerItem>())
            {
                builder.OpenElement(6, "tr");
                foreach (var value in new object[] { item.ItemName, item.GiveQty, item.ReceiveQty, item.BalanceQty })
                {
                    builder.OpenElement(7, "td");
                    builder.AddAttribute(8, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(9, value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
