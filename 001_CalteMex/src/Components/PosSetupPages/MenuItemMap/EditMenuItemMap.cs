using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    /// <summary>
    /// Edit page of one menu item map: loads {ClassName}/Edit/{RecordId}/{CompId} into the menu item map form
    /// and posts the saved form to {ClassName}/Edit.
    /// </summary>
    [Route("/editmenuitemmap/{ClassName}/{CompId}/{RecordId}")]
    public class EditMenuItemMap : EditHostBase<menuitemmap>
    {
        private CreateOrEditMenuItemMap? _form1;

        protected override string ListRoute => "indexmenuitemmap";

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateOrEditMenuItemMap>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "OnSave", EventCallback.Factory.Create<menuitemmap>(this, SaveRecord));
            builder.AddComponentParameter(3, "IsJsReady", FirstRenderCompleted);
            // Keyed on the instance, so the record loaded again after a save rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, value => _form1 = (CreateOrEditMenuItemMap)value);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
