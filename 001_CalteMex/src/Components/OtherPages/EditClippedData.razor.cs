/*
 * Shows an edit form for one clipped-data record and posts the edited record back to the API.
 * BuildRenderTree wraps an EditForm around Model. RenderFormBody supplies the form's contents:
 * data-annotation validation, hidden inputs that carry Id and Title with the form, the Title shown
 * as a heading, and a bound Remarks text box. On a valid submit, HandleEdit shows a loader and
 * posts Model to UserClip/EditClippedData. On success it asks the shared ClippedDataState service
 * to show the current user's data again and closes the EditClippedDataPopUp dialog; the loader is
 * hidden at the end either way.
 */
using CalteMex.Components.Base;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.OtherPages
{
    public class EditClippedData : BasePage
    {
        [Inject]
        UserClippedDataService ClippedDataState { get; set; }

        /// <summary>
        /// Defaults to an empty record so the form can render before the parent supplies one. The
        /// bindings write edits straight into this object, and the same object is what HandleEdit
        /// posts.
        /// </summary>
        [Parameter]
        public PelmeNia.OtherMethods.CsUserClippedData Model { get; set; } = new PelmeNia.OtherMethods.CsUserClippedData();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            const string heading = "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n        Edit Clipped Data\r\n    </h3>\r\n    ";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(2, heading);

            builder.OpenComponent<EditForm>(3);
            builder.AddComponentParameter(4, "id", "EditClippedData");
            builder.AddComponentParameter(5, nameof(EditForm.Model), Model);
            // OnValidSubmit fires only after the DataAnnotationsValidator in the body reports no
            // errors, so HandleEdit never runs for an invalid model.
            builder.AddComponentParameter(6, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, HandleEdit));
            // The EditContext argument is ignored because the body reads and binds Model directly.
            RenderFragment<EditContext> formContent = context => RenderFormBody;
            builder.AddComponentParameter(7, nameof(EditForm.ChildContent), formContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderFormBody(RenderTreeBuilder builder)
        {
            const string remarksLabel = "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">Remarks<span class=\"CrRd\"> *</span></label>";
            const string formButtons = "<div class=\"DyFx Wh100p Gp5\"><div class=\"FxGw1\"><button type=\"submit\" class=\"Bn Br2 CrBrTe CrBdTe80Lt CrTe30Lt HrTmSeo94\"><i class=\"CT-EditFileLine\"></i>&nbsp;Edit</button></div>\r\n            <div><button type=\"button\" class=\"Bn Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94\" onclick=\"CT.CePpById({ id: 'EditClippedDataPopUp',});\"><i class=\"CT-CancelCircleLine\"></i>&nbsp;Close</button></div></div>";

            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\r\n        ");
            builder.OpenComponent<ValidationSummary>(10);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n        ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "id", "CreateOrEdit");

            // Each hidden field uses four sequence numbers (sequence through sequence+3). That is
            // why the next literal jumps from 14 to 18, and from 19 to 23 after the Title field.
            AddHiddenField(builder, 14, Model.Id, value => Model.Id = value);
            builder.AddMarkupContent(18, "\r\n            ");
            AddHiddenField(builder, 19, Model.Title, value => Model.Title = value);
            builder.AddMarkupContent(23, "\r\n\r\n            ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "MnTp15 MnBm15");
            builder.OpenElement(26, "h3");
            builder.AddContent(27, "Title:- ");
            builder.AddContent(28, Model.Title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n\r\n            ");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "MnTp5 MnBm5");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "PnRe Wh100p");

            builder.OpenElement(34, "input");
            builder.AddAttribute(35, "type", "text");
            builder.AddAttribute(36, "class", "TxBxCnAe CrBrTe");
            builder.AddAttribute(37, "placeholder", "Remarks");
            builder.AddAttribute(38, "required");
            builder.AddAttribute(39, "autocomplete", "off");
            // This value/onchange pair is the hand-written form of a two-way binding. FormatValue
            // turns Remarks into attribute text, and the binder writes the changed text back into
            // Model.Remarks when the input fires change.
            builder.AddAttribute(40, "value", BindConverter.FormatValue(Model.Remarks));
            builder.AddAttribute(41, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Remarks = value, Model.Remarks));
            // Tells the renderer that the onchange handler updates the value attribute, so its
            // diff stays in step with what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(42, "\r\n                    ");
            builder.AddMarkupContent(43, remarksLabel);
            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n                ");

            // The expression identifies the Remarks property, so the ValidationMessage below shows
            // only the errors recorded for that field.
            Expression<Func<string>> remarksField = () => Model.Remarks;
            builder.OpenComponent<ValidationMessage<string>>(45);
            builder.AddComponentParameter(46, nameof(ValidationMessage<string>.For), remarksField);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(47, "\r\n\r\n        ");
            builder.AddMarkupContent(48, formButtons);
        }

        /// <summary>
        /// Emits a hidden input two-way bound to one string property through the assign callback.
        /// The caller must leave four free sequence numbers starting at sequence and must not reuse
        /// them for other frames.
        /// </summary>
        private void AddHiddenField(RenderTreeBuilder builder, int sequence, string currentValue, Action<string> assign)
        {
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "type", "hidden");
            builder.AddAttribute(sequence + 2, "value", BindConverter.FormatValue(currentValue));
            builder.AddAttribute(sequence + 3, "onchange", EventCallback.Factory.CreateBinder(this, assign, currentValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }

        /// <summary>
        /// ShowLoader is awaited before the try block so that the finally block's HideLoader always
        /// pairs with it. This holds even when the HTTP call or a JS call throws, and the exception
        /// still propagates after the loader is hidden.
        /// </summary>
        private async Task HandleEdit()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            try
            {
                var httpClient = await ApiFactory.CreateClient("APIComp");

                // Model is serialized as JSON and sent in the POST body, including the Id and
                // Title carried by the hidden fields.
                var response = await httpClient.PostAsJsonAsync("UserClip/EditClippedData", Model);
                await response.Content.ReadAsStreamAsync();

                // Only the status code decides the outcome; the response body is not parsed.
                if (response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    // The refresh runs before the dialog closes, and it uses the current user's id
                    // taken from AuthContext.
                    await ClippedDataState.ShowClippedData(AuthContext.UserId);
                    // Closes the dialog with the same call and the same id object as the Close
                    // button's inline onclick.
                    await JS.InvokeVoidAsync("CT.CePpById", new { id = "EditClippedDataPopUp" });
                    StateHasChanged();

                }
                else
                {
                    // On failure the dialog stays open with the user's input intact.
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            finally
            {
                // Runs after both the success and the error branches, so the loader never stays up
                // once HandleEdit finishes.
                await JS.InvokeVoidAsync("HideLoader");
            }
        }
    }
}
