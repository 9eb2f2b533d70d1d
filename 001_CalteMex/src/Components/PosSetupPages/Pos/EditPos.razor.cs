using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.Pos
{
    /// <summary>
    /// Host of CreateOrEditPos for a stored point of sale: loads {ClassName}/Edit/{RecordId}/{CompId}
    /// and posts the form's model back to {ClassName}/Edit.
    /// </summary>
    [Route("/editpos/{ClassName}/{CompId}/{RecordId}")]
    public class EditPos : EditHostBase<pos>
    {
        private CreateOrEditPos form1;

        protected override string ListRoute => "indexpos";
        protected override bool CollapsedMarkup => true;

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateOrEditPos>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "IsJsReady", FirstRenderCompleted);
            builder.AddComponentParameter(3, "OnSave", EventCallback.Factory.Create<pos>(this, SaveRecord));
            // A new instance, read again after a save, rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, component => form1 = (CreateOrEditPos)component);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
