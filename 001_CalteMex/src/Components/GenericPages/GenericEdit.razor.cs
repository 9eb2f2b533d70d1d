using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Edits one row of any model in DynamicForm: GET {C}/Edit/{Id}/{compId}, then POST {C}/Edit.
    /// </summary>
    [Route("/edit/{ClassName}/{CompId}/{Id}")]
    public class GenericEdit : EditHostBase<object>
    {
        /// <summary>
        /// The route names the record {Id}.
        /// </summary>
        [Parameter]
        public string Id { get => RecordId; set => RecordId = value; }

        private DynamicForm _form;

        protected override string ListRoute => "index";
        protected override bool PlainTitle => true;
        protected override Type ReadType => ModelType;
        protected override bool PopUpShownRefusals => false;

        /// <summary>
        /// The row is loaded after a render (the loader is a script call) once sign-in is ready;
        /// OnAuthReady renders again.
        /// </summary>
        protected override bool ReadyToLoad => AuthReady;

        protected override void RenderForm(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DynamicForm>(0);
            __builder.AddComponentParameter(1, "Model", ModelInstance);
            __builder.AddComponentParameter(2, "ModelType", ModelType);
            __builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<object>(this, SaveRecord));
            // A reload gives a new instance, which the form takes as a new model.
            __builder.SetKey(ModelInstance);
            __builder.AddComponentReferenceCapture(4, value => _form = (DynamicForm)value);
            __builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            _form?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;

        /// <summary>
        /// A refusal the page does not name gets the error popup.
        /// </summary>
        protected override async Task OnLoadRefusedAsync(string message)
        {
            if (message == "NotFound" || message == "GlobalItem")
                await base.OnLoadRefusedAsync(message);
            else
                await JS.InvokeVoidAsync("PopUpError");
        }

        /// <summary>
        /// After a save the row is read again, so the form shows what was stored.
        /// </summary>
        protected override Task<bool> OnSavedAsync(object model)
        {
            PageMessage = "";
            return base.OnSavedAsync(model);
        }
    }
}
