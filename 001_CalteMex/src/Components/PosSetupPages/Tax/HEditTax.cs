using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.Tax
{
    /// <summary>
    /// Edits one tax record in PCreateOrEditTax. ClassName selects the API and the endpoint path;
    /// the record is read and saved as itemtax, like HCreateTax creates it.
    /// </summary>
    [Route("/edittax/{ClassName}/{CompId}/{RecordId}")]
    public class HEditTax : EditHostBase<itemtax>
    {
        private PCreateOrEditTax? form1;

        protected override string ListRoute => "indextax";
        protected override string FormColumnClass => "FxWhFl35 PlFmCt1";
        protected override string FocusAfterSave => "Name";

        protected override void RenderForm(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PCreateOrEditTax>(0);
            __builder.AddComponentParameter(1, "Model", ModelInstance);
            __builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<itemtax>(this, SaveRecord));
            __builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record read again after a save gets a fresh form.
            __builder.SetKey(ModelInstance);
            __builder.AddComponentReferenceCapture(4, value => form1 = (PCreateOrEditTax)value);
            __builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
