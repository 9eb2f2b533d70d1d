using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.Layout
{
    /// <summary>
    /// Form of the ChangePasswordPpUo popup: the sign-in service checks the old password and keeps the
    /// new one; a refusal is shown under the form with the service's message.
    /// </summary>
    public class ChangePassword : BasePage
    {
        public class CsChangePassword
        {
            [Required(ErrorMessage = "Oops! You missed this field!")]
            public string OldPassword { get; set; }

            [Required(ErrorMessage = "Oops! You missed this field!")]
            public string NewPassword { get; set; }

            [Required(ErrorMessage = "Oops! You missed this field!")]
            [Compare(nameof(NewPassword), ErrorMessage = "Passwords do not match.")]
            public string ConfirmPassword { get; set; }
        }

        private CsChangePassword Model = new();
        private string Message;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(2, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-KeyRightSolid\"></i>\r\n        Change Password\r\n    </h3>");

            builder.OpenComponent<EditForm>(3);
            builder.AddComponentParameter(4, "id", "ChangePasswordForm");
            builder.AddComponentParameter(5, nameof(EditForm.Model), Model);
            builder.AddComponentParameter(6, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, HandleChange));
            // A refusal shown earlier goes once the form itself refuses what is typed now.
            builder.AddComponentParameter(7, nameof(EditForm.OnInvalidSubmit), EventCallback.Factory.Create<EditContext>(this, () => Message = null));
            RenderFragment<EditContext> formContent = context => RenderFormBody;
            builder.AddComponentParameter(8, nameof(EditForm.ChildContent), formContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// AddPasswordField uses the thirteen numbers from the base it is given.
        /// </summary>
        private void RenderFormBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(9);
            builder.CloseComponent();

            AddPasswordField(builder, 10, "OldPassword", "Old Password", Model.OldPassword, value => Model.OldPassword = value, () => Model.OldPassword);
            AddPasswordField(builder, 30, "NewPassword", "New Password", Model.NewPassword, value => Model.NewPassword = value, () => Model.NewPassword);
            AddPasswordField(builder, 50, "ConfirmPassword", "Confirm Password", Model.ConfirmPassword, value => Model.ConfirmPassword = value, () => Model.ConfirmPassword);

            if (!string.IsNullOrEmpty(Message))
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "id", "ChangePasswordMessage");
                builder.AddAttribute(72, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                builder.AddContent(73, Message);
                builder.CloseElement();
            }

            builder.AddMarkupContent(74, "<div class=\"DyFx Wh100p Gp5\"><div class=\"FxGw1\"><button type=\"submit\" class=\"Bn Br2 CrBrTe CrBdTe80Lt CrTe30Lt HrTmSeo94\"><i class=\"CT-KeyRightSolid\"></i>&nbsp;Change</button></div>\r\n            <div><button type=\"button\" class=\"Bn Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94\" onclick=\"CT.CePpById({ id: 'ChangePasswordPpUo',});\"><i class=\"CT-CancelCircleLine\"></i>&nbsp;Close</button></div></div>");
        }

        private void AddPasswordField(RenderTreeBuilder builder, int sequence, string id, string label, string currentValue, Action<string> assign, Expression<Func<string>> field)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "PnRe Wh100p MnTp5 MnBm5");
            builder.OpenElement(sequence + 2, "input");
            builder.AddAttribute(sequence + 3, "id", id);
            builder.AddAttribute(sequence + 4, "type", "password");
            builder.AddAttribute(sequence + 5, "class", "TxBxCnAe CrBrTe");
            builder.AddAttribute(sequence + 6, "placeholder", label);
            builder.AddAttribute(sequence + 7, "autocomplete", "off");
            builder.AddAttribute(sequence + 8, "value", BindConverter.FormatValue(currentValue));
            builder.AddAttribute(sequence + 9, "onchange", EventCallback.Factory.CreateBinder(this, assign, currentValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(sequence + 10, $"<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">{label}<span class=\"CrRd\"> *</span></label>");
            builder.OpenComponent<ValidationMessage<string>>(sequence + 11);
            builder.AddComponentParameter(sequence + 12, nameof(ValidationMessage<string>.For), field);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private async Task HandleChange()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var httpClient = await ApiFactory.CreateClient("APIAuthor");
            var response = await httpClient.PostAsJsonAsync("Account/ChangePassword", Model);

            if (response.IsSuccessStatusCode)
            {
                Message = null;
                Model = new CsChangePassword();
                await JS.InvokeVoidAsync("PopUpSuccess", "Your password is changed.");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "ChangePasswordPpUo" });
            }
            else
            {
                // The service answers {message}; the form keeps what was typed.
                var body = await response.Content.ReadAsStringAsync();
                Message = body.StartsWith("{") && JsonDocument.Parse(body).RootElement.TryGetProperty("message", out var m) ? m.GetString() : response.ReasonPhrase;
                await JS.InvokeVoidAsync("HideLoader");
            }
        }
    }
}
