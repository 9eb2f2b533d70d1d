using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Shows stored images under a title, each with a Delete button when CanDelete; Delete hands the row to
    /// OnDelete (the caller deletes it and reloads Items).
    /// </summary>
    public class GenericImageList<TItem> : ComponentBase
    {
        [Parameter] public List<TItem> Items { get; set; }
        [Parameter] public Func<TItem, string> GetImageUrl { get; set; }
        [Parameter] public bool CanDelete { get; set; }
        [Parameter] public EventCallback<TItem> OnDelete { get; set; }
        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "Wh100p");
            if (!string.IsNullOrEmpty(Title))
            {
                builder.OpenElement(2, "h3");
                builder.AddAttribute(3, "class", "FtSe16 FtWt500 MnBm10");
                builder.AddContent(4, Title);
                builder.CloseElement();
            }
            if (Items == null || Items.Count == 0)
            {
                builder.AddMarkupContent(5, "<div class=\"CrGy FtSe13\">No images.</div>");
            }
            else
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "DyFx FxWp Gp10");
                foreach (var item in Items)
                {
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "Br1 CrBrTe90Lt BrRs5 Pg5 TtAnCr ImageListItem");
                    builder.OpenElement(10, "img");
                    builder.AddAttribute(11, "src", GetImageUrl?.Invoke(item));
                    builder.AddAttribute(12, "style", "max-width:150px;max-height:150px;");
                    builder.CloseElement();
                    if (CanDelete)
                    {
                        builder.OpenElement(13, "div");
                        builder.OpenElement(14, "button");
                        builder.AddAttribute(15, "type", "button");
                        builder.AddAttribute(16, "class", "Bn PgLtRt8 Br1 CrBrRd CrRd BrRs5 MnTp5");
                        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDelete.InvokeAsync(item)));
                        builder.AddMarkupContent(18, "<i class=\"CT-Delete\"></i>&nbsp;Delete");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
