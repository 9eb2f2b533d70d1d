using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.InvoiveA4Format
{
    /// <summary>
    /// Host of PCreateOrEditA4Format for a stored A4 format: loads {ClassName}/Edit/{RecordId}/{CompId}
    /// and posts the form's model back to {ClassName}/Edit.
    /// </summary>
    [Route("/edita4format/{ClassName}/{CompId}/{RecordId}")]
    public class HEditA4Format : EditHostBase<invoicea4format>
    {
        private PCreateOrEditA4Format form1;

        protected override string ListRoute => "indexa4format";
        protected override bool CollapsedMarkup => true;

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PCreateOrEditA4Format>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "IsJsReady", FirstRenderCompleted);
            builder.AddComponentParameter(3, "OnSave", EventCallback.Factory.Create<invoicea4format>(this, SaveRecord));
            // A new instance, read again after a save, rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, component => form1 = (PCreateOrEditA4Format)component);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
