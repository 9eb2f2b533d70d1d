using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// Edit page of one discount: loads {ClassName}/Edit/{RecordId}/{CompId} into the discount form
    /// and posts the saved form to {ClassName}/Edit.
    /// </summary>
    [Route("/editdiscount/{ClassName}/{CompId}/{RecordId}")]
    public class EditDiscount : EditHostBase<discount>
    {
        private CreateOrEditDiscount? _form1;

        protected override string ListRoute => "indexdiscount";

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateOrEditDiscount>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<discount>(this, SaveRecord));
            builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record loaded again after a save rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, value => _form1 = (CreateOrEditDiscount)value);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
