using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{
    /// <summary>
    /// Edits one global tax in CreateOrEditGlobalTax: loads {ClassName}/Edit/{Id}/{CompId} and posts
    /// {ClassName}/Edit. The list's Edit button opens it.
    /// </summary>
    [Route("/editglobaltax/{ClassName}/{CompId}/{Id}")]
    public class EditGlobalTax : EditHostBase<glitemtax>
    {
        /// <summary>
        /// The route names the record {Id}.
        /// </summary>
        [Parameter] public string Id { get => RecordId; set => RecordId = value; }

        private CreateOrEditGlobalTax? form1;

        protected override string ListRoute => "indexglobaltax";
        protected override string FormColumnClass => "FxWhFl35 PlFmCt1";
        protected override string FocusAfterSave => "Name";

        protected override void RenderForm(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CreateOrEditGlobalTax>(0);
            __builder.AddComponentParameter(1, "Model", ModelInstance);
            __builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<glitemtax>(this, SaveRecord));
            __builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record read again after a save gets a fresh form.
            __builder.SetKey(ModelInstance);
            __builder.AddComponentReferenceCapture(4, value => form1 = (CreateOrEditGlobalTax)value);
            __builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
