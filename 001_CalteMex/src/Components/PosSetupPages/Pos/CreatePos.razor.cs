using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace CalteMex.Components.PosSetupPages.Pos
{
    /// <summary>
    /// Host of CreateOrEditPos for a new point of sale. The form hands the model back through OnSave
    /// and this page posts it to {ClassName}/Create.
    /// </summary>
    [Route("/createpos/{ClassName}/{CompId}")]
    public class CreatePos : EditHostBase<pos>
    {
        [Inject] private FormResetService FormReset { get; set; }
        private CreateOrEditPos form1;

        protected override string ListRoute => "indexpos";
        protected override bool IsCreate => true;
        protected override bool CollapsedMarkup => true;
        protected override string FocusAfterSave => "Name";

        /// <summary>
        /// The blank model carries the company group of the signed-in user, so it is made once auth
        /// is ready; a later signal (a token refresh) keeps what the user has entered. This may be
        /// raised off the renderer, hence InvokeAsync.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            InvokeAsync(() =>
            {
                if (ModelInstance == null)
                    ResetForm();
                StateHasChanged();
            });
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
                await JS.InvokeVoidAsync("InitFormToggle");
        }

        /// <summary>
        /// A new model instance also gives a new form (the form is keyed on it), so the fields,
        /// the dropdowns and the validation messages all start blank.
        /// </summary>
        private void ResetForm()
        {
            ModelInstance = (pos)FormReset.Reset(typeof(pos), CompId, CompanyGroupId).Model;
        }

        protected override Task<bool> OnSavedAsync(pos model)
        {
            ResetForm();
            // Rendered now, so the focus after the success popup lands on the new form's field.
            StateHasChanged();
            return Task.FromResult(true);
        }

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateOrEditPos>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "IsJsReady", FirstRenderCompleted);
            builder.AddComponentParameter(3, "OnSave", EventCallback.Factory.Create<pos>(this, SaveRecord));
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(4, component => form1 = (CreateOrEditPos)component);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;
    }
}
