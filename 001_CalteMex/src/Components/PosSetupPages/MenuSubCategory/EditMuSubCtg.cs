using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.MenuSubCategory
{
    /// <summary>
    /// Edit page of one menu sub-category: loads {ClassName}/Edit/{RecordId}/{CompId} into the menu sub-category form
    /// and posts the saved form to {ClassName}/Edit.
    /// </summary>
    [Route("/editmusubctg/{ClassName}/{CompId}/{RecordId}")]
    public class EditMuSubCtg : EditHostBase<menusubcategory>
    {
        private CreateOrEditMuSubCtg? _form1;

        protected override string ListRoute => "indexmusubctg";

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateOrEditMuSubCtg>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<menusubcategory>(this, SaveRecord));
            builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record loaded again after a save rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, value => _form1 = (CreateOrEditMuSubCtg)value);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
