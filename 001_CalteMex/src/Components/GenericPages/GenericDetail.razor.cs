using System.Collections;
using System.Net.Http.Json;
using System.Reflection;
using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PelmeNia.ModelValidation;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Read-only detail of one row: each listed property by its display name (dates in their list format,
    /// image fields as pictures), and the row's actions, which call the model's API and then OnBtnInDetail.
    /// </summary>
    public class GenericDetail<TModel> : BasePage
    {
        [Parameter] public TModel DetailModel { get; set; }
        [Parameter] public EventCallback OnBtnInDetail { get; set; }
        [Parameter] public bool ShowBtnDiv { get; set; } = true;

        private static readonly (string Label, string Action, string Type)[] Actions =
        {
            ("Verify", "VerifyUnverifySelected", "verify"),
            ("Unverify", "VerifyUnverifySelected", "unverify"),
            ("Active", "ActiveInactiveSelected", "active"),
            ("Inactive", "ActiveInactiveSelected", "inactive"),
            ("Delete", "DeleteSelectedTemp", "deletetemp"),
        };

        private static IEnumerable<PropertyInfo> ListedProperties() => typeof(TModel).GetProperties()
            .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
                        && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
                        && (p.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)));

        private static string Format(PropertyInfo prop, object value) => value switch
        {
            null => "",
            DateTime date => date.ToString(prop.GetCustomAttribute<ListFieldDateFormatAttribute>()?.Format ?? "dd-MMM-yyyy hh:mm tt"),
            _ => value.ToString()
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (DetailModel == null)
                return;
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt");
            builder.AddAttribute(2, "id", "DetailTable");
            foreach (var prop in ListedProperties())
            {
                var value = prop.GetValue(DetailModel);
                builder.OpenElement(3, "tr");
                builder.OpenElement(4, "th");
                builder.AddAttribute(5, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                builder.AddContent(6, GetDisplayName(prop));
                builder.CloseElement();
                builder.OpenElement(7, "td");
                builder.AddAttribute(8, "class", "Br1 CrBrTe90Lt Pg5");
                if (prop.GetCustomAttribute<ListFieldImageAttribute>() != null && value is string url && url != "")
                {
                    builder.OpenElement(9, "img");
                    builder.AddAttribute(10, "src", url);
                    builder.AddAttribute(11, "style", "max-height:80px;");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddContent(12, Format(prop, value));
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            if (!ShowBtnDiv)
                return;
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "DyFx Gp5 FxJyCtFxEd PgTp10");
            builder.AddAttribute(15, "id", "DetailBtnDiv");
            foreach (var action in Actions)
            {
                builder.OpenElement(16, "button");
                builder.AddAttribute(17, "type", "button");
                builder.AddAttribute(18, "class", "TePgBn BrRs5 PgTpBm3 PgLtRt8");
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RunAction(action.Action, action.Type)));
                builder.AddContent(20, action.Label);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task RunAction(string action, string actionType)
        {
            var className = typeof(TModel).Name;
            var id = typeof(TModel).GetProperty("Id")?.GetValue(DetailModel)?.ToString();
            var client = await ApiFactory.CreateClient(GetApiName(className));
            var response = await client.PostAsJsonAsync($"{className}/{action}?compId={comp.Id}&ActionType={actionType}", new List<string> { id });
            await JS.InvokeVoidAsync(response.IsSuccessStatusCode ? "PopUpSuccess" : "PopUpError");
            if (response.IsSuccessStatusCode)
                await OnBtnInDetail.InvokeAsync();
        }
    }
}
