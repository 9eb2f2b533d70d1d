using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{
    /// <summary>
    /// Edit page of one customer membership type: loads {ClassName}/Edit/{RecordId}/{CompId} into the customer membership type form
    /// and posts the saved form to {ClassName}/Edit.
    /// </summary>
    [Route("/editmembercustmermap/{ClassName}/{CompId}/{RecordId}")]
    public class HEditMrCrMap : EditHostBase<membershiptypecustomermap>
    {
        private PCreateOrEditMrCrMap? _form1;

        protected override string ListRoute => "indexcustomer";

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PCreateOrEditMrCrMap>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<membershiptypecustomermap>(this, SaveRecord));
            builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record loaded again after a save rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, value => _form1 = (PCreateOrEditMrCrMap)value);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
